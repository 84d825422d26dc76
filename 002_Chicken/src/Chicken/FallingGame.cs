using System;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using Microsoft.Devices;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

using Chicken.Analytics;
using Chicken.Screens.Base;
using Chicken.Screens.Groups;
using Chicken.Storage;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;

namespace Chicken
{
    public class FallingGame : Game
    {
        public const uint TitleId = 1297290162;

        private const string RehydrateToken = "rehydrate";

        GraphicsDeviceManager graphics;

        // when we don't own the game, we have to notify the user
        private bool _displayTitleUpdateMessage;

        private bool _userDeclinedTitleUpdate;

        private ContentManager _content;

        private bool _setupAnalytics;

        private bool _deactivated;

        private bool _aFrameWasDrawn;

        private bool _ranConstructor;

        public FallingGame()
        {

            _ranConstructor = true;

            bool rehydratedFromMOW;
            Rehydrate(out rehydratedFromMOW);

            ApplySavedLanguage();

            PhoneApplicationService pas = PhoneApplicationService.Current;

            pas.Activated += pas_Activated;
            pas.Deactivated += pas_Deactivated;
            pas.Closing += pas_Closing;

            Application.Current.UnhandledException += Current_UnhandledException;


            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;

            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromSeconds(1 / 60.0); //60 fix


            //something related to tearing, vsync or something
            graphics.SynchronizeWithVerticalRetrace = false;


            // portrait orientation like on WP7
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;

            XboxLiveSignInStatus.Status = SigninStatus.None;
        }


        void Rehydrate(out bool rehydratedFromMOW)
        {


            rehydratedFromMOW = false;

            string p;
            if (LaunchParameters.TryGetValue("SessionID", out p))
            {
                rehydratedFromMOW = p.StartsWith(RehydrateToken);



            }

        }

        /// <summary>
        /// The language chosen in the options applies from the next start on: it becomes the UI culture before
        /// any string or localized sprite sheet is read.
        /// </summary>
        internal static void ApplySavedLanguage()
        {
            var settings = IsolatedStorageSettings.ApplicationSettings;
            var saved = settings.Contains(UserTemplate.UserSettingsPath) ? settings[UserTemplate.UserSettingsPath] as Settings : null;
            if (saved != null && saved.Language != null)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(saved.Language);
            }
        }

        private void TrackException(Exception exception)
        {
#if WINDOWS_PHONE
            try
            {
                throw exception;

            }

            catch (Exception)
            {
            }
#endif
        }


        private void Current_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            TrackException(e.ExceptionObject);
        }




        private void pas_Closing(object sender, ClosingEventArgs e)
        {

            GameComponents.Instance.OnClosing();

        }

        private void pas_Deactivated(object sender, DeactivatedEventArgs e)
        {
            if (GameComponents.Instance.ScreenManager != null && GameComponents.Instance.ScreenManager.IsOnStack(typeof(Screens.LogoLoadingScreen)) == false)
            {
                GameComponents.Instance.OnDeactivated();
            }
            _deactivated = true;
            _ranConstructor = false;
        }



        private void pas_Activated(object sender, ActivatedEventArgs e)
        {

            if (_ranConstructor != false && !e.IsApplicationInstancePreserved)
            {
                GameComponents.Instance.StartupMode = ChickenStartupMode.FromTombstoning;


            }
            else
            {
                GameComponents.Instance.StartupMode = ChickenStartupMode.FastAppSwitching;

                GameComponents.Instance.UndeadProcessResume();


                if (GameComponents.Instance.TombstonedState != null)
                    GameComponents.Instance.TombstonedState.Clear();
                GameComponents.Instance.Audio.Activated();




            }


        }



        protected override void OnExiting(object sender, ExitingEventArgs args)
        {

            base.OnExiting(sender, args);

            TeardownAnalytics(_deactivated);

        }


        void TeardownAnalytics(bool Tombstone)
        {
            // no tracking
        }

        protected override void Initialize()
        {

            // device detection

            DeviceType deviceType = Microsoft.Devices.Environment.DeviceType;



            XboxLiveSignInStatus.SignInToLive();

            _content = new ContentManager(Services, "Content");
            

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // first we need to load the first screen so we can display something
            base.LoadContent();

            Renderer.Setup(GraphicsDevice);

            var gc = GameComponents.Instance;

            gc.Graphics = graphics;
            gc.GraphicsDevice = GraphicsDevice;
            gc.ScreenManager = new ScreenManager();
            gc.Game = this;
            gc.BuildScreenGroups();

            // load the loading screen
            var splash = new LogoLoadingScreenGroup(_content);
            splash.LoadAll();
            gc.ScreenManager.AddScreen(splash[EScreen.LogoLoading], false, false);

        }

        protected override void UnloadContent()
        {
        }



        protected override void Update(GameTime gameTime)
        {
            TouchPanelHelper.Update(gameTime);

            GameComponents.Instance.Update(gameTime);

            base.Update(gameTime);


            if (_aFrameWasDrawn && !_setupAnalytics)
            {


                try
                {
                    ThreadPool.QueueUserWorkItem(s =>
                        {

#if WINDOWS_PHONE



                            bool Trial = Guide.IsTrialMode;

                            bool Tombstone = PhoneApplicationService.Current.StartupMode == StartupMode.Launch;

                            string Connection = NetworkInterface.NetworkInterfaceType.ToString();

                            string Manufacturer = DeviceStatus.DeviceManufacturer;


                            string Model = DeviceStatus.DeviceName;

                            string FirmwareVersion = DeviceStatus.DeviceFirmwareVersion;
                            string HardwareVersion = DeviceStatus.DeviceHardwareVersion;

                            long Memory = DeviceStatus.DeviceTotalMemory;

                            string Locale = CultureInfo.CurrentUICulture.Name;

                            double UtcBaseOffset = TimeZoneInfo.Local.BaseUtcOffset.TotalHours;

                            double UtcCurrentOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;

                            string Experiment = string.Empty;


                            SetupAnalytics(Trial,
                                            Tombstone,
                                            Connection,
                                            Manufacturer,
                                            Model,
                                            FirmwareVersion,
                                            HardwareVersion,
                                            Memory,
                                            Locale,
                                            UtcBaseOffset,
                                            UtcCurrentOffset,
                                            Experiment);

#endif


                        });
                }
                catch (NotSupportedException)
                {

                }

                _setupAnalytics = true;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GameComponents.Instance.Draw(gameTime);

            _aFrameWasDrawn = true;

            base.Draw(gameTime);

        }

        private void SetupAnalytics(bool Trial,
                            bool Tombstone,
                            string Connection,
                            string Manufacturer,
                            string Model,
                            string FirmwareVersion,
                            string HardwareVersion,
                            long Memory,
                            string Locale,
                            double UtcBaseOffset,
                            double UtcCurrentOffset,
                            string Experiment)
        {

            AnalyticsSetupStatus.IsSetupDone = true;
        }

        private void HandleGameUpdateRequired()
        {
            if (_userDeclinedTitleUpdate == true)
                return;

            _displayTitleUpdateMessage = true;

            XboxLiveSignInStatus.UpdateNeeded = true;
        }

        protected void UpdateDialogGetMBResult(IAsyncResult userResult)
        {
            int? returnValue = Guide.EndShowMessageBox(userResult);
            if (returnValue != null)
            {
                if (returnValue == 0)
                {
                    if (Guide.IsTrialMode == true)
                    {
                        // Provide the option to upgrade the game using Guide marketplace
                        Guide.ShowMarketplace(PlayerIndex.One);
                    }
                    else
                    {
                        MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                        marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;

                        try
                        {
                            marketplaceDetailTask.Show();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }
                else
                {
                    // user declined
                    _userDeclinedTitleUpdate = true;
                }
            }
        }
    }

    public enum ChickenStartupMode
    {
        /// <summary>
        ///     the app was never closed or tombstoned
        /// </summary>
        FastAppSwitching,


        /// <summary>
        ///  the app was closed by the OS due to low memory    
        /// </summary>
        FromTombstoning,

        /// <summary>
        ///     a freshly instanced game ( in case of high load we may get closed before the Activated event )
        /// </summary>
        NewInstance
    }
}
