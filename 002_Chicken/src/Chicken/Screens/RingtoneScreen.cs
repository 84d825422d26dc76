/*
 * Shows a pop-up list of ringtones where each row can preview its sound and install it as a phone
 * ringtone. The screen creates one shared RingtonePlayer in LoadContent and one RingtoneDisplay
 * row per ringtone name, and every row subscribes to the player's start and end events. Sounds are
 * loaded only in OnShown and are stopped and unloaded in OnRemoving, so the player must exist
 * before the screen is shown. While sounds are not loaded, rows ignore input and Draw shows a
 * loading animation. Installing copies an mp3 into isolated storage, hands it to the phone's
 * save-ringtone task and deletes the copy when that task completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Chicken.Screens.Base;

namespace Chicken.Screens
{
    /// <summary>
    /// Pop-up screen that let's player set a ringtone
    /// </summary>
    class RingtoneScreen : SlidingPopUpScreen
    {
        /// <summary>
        /// Left/right margin of each ringtone
        /// </summary>
        private const float RingtoneXMargin = 0;

        /// <summary>
        /// Y Position of the first ringtone (should be below the title)
        /// </summary>
        private const float RingtoneStartY = 180f;

        /// <summary>
        /// Spacing between each ringtone, in pixels
        /// </summary>
        private const float RingtoneSpacing = 3f;


        /// <summary>
        /// Ringtone player
        /// </summary>
        private RingtoneScreen.RingtonePlayer _player;

        

        /// <summary>
        /// Available in trial
        /// </summary>
        public override bool IsNotAvailableInTrial
        {
            // Returning false keeps the whole screen reachable in trial mode, so previews work
            // there; installing is blocked separately in RingtoneDisplay.InstallClick.
            get { return false; } //yes, wow. Let them do that!
        }

        /// <summary>
        /// Loading animation
        /// </summary>
        private AnimatedSprite _loadingAnimation;

        #region Title
        
        /// <summary>
        /// Title color
        /// </summary>
        private Color TitleColor = new Color(255, 36, 39);

        /// <summary>
        /// X offset for musical notes left of title (from text center to note center)
        /// </summary>
        private readonly Vector2 Note1Offset = new Vector2(50, 0);

        /// <summary>
        /// X offset for musical notes right of title (from text center to note center)
        /// </summary>
        private readonly Vector2 Note2Offset = new Vector2(40, 0);

        /// <summary>
        /// Title position
        /// </summary>
        private readonly Vector2 TitlePos = new Vector2(480 / 2, 50);

        #endregion

        /// <summary>
        /// Create and configure the screen
        /// </summary>
        /// <param name="group">Parent screen group</param>
        public RingtoneScreen(ScreenGroupBase group) : base(group, true)
        {
            // The pop-up always starts at x = 480 instead of a random direction, and it darkens
            // what is behind it to 0.95.
            RandomDirection = false;
            StartPosition = new Vector2(480, 0);
            FadeToBlackTarget = 0.95f;
            IsPopup = true;
            DontTombstoneMeBro = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the ringtone screen elements
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            //title
            TextBlock title = new TextBlock(Strings.extras_ringtones, EFont.CartonSix54, TitleColor, 350f, 1);
            // The origin is set to the centre so that TitlePos is the centre of the text, and the
            // note offsets below are measured from that centre.
            title.Origin = title.UnscaledSize / 2;
            title.Position = TitlePos;

            //two musical notes
            StaticSprite note1 = SpriteSheet.GetSprite("Note1");
            note1.Origin = note1.UnscaledSize / 2;
            // The left note sits half the title width plus 50 to the left of the centre. For
            // example, with a title 200 wide its x is 240 - 100 - 50 = 90.
            note1.Position = TitlePos - new Vector2(title.Size.X / 2, 0) - Note1Offset;

            StaticSprite note2 = SpriteSheet.GetSprite("Note2");
            note2.Origin = note2.UnscaledSize / 2;
            note2.Position = TitlePos + new Vector2(title.Size.X / 2, 0) + Note2Offset;

            //card
            Controls.Add(GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("blue_background"));
            Controls.Add(title);
            Controls.Add(note1);
            Controls.Add(note2);

            //get ringtone names
            string[] ringTones = new string[]{ "main", "chicken_sings", "chicken_sings_2", "victory", "happy", "confused", "angry" };

            // The loading animation is built here so Draw can use it before the ringtones are
            // loaded.
            LoadLoadingAnimation();
            
            //create player object without loading any music yet
            _player = new RingtonePlayer(ringTones);
            
            
            //our controls
            for (int i = 0; i < ringTones.Length; i++)
            {
                string ringTone = ringTones[i];

                RingtoneDisplay display = new RingtoneDisplay(ringTone, SpriteSheet, _player);

                // Each row is one RingtoneDisplay.Height (70) lower than the one before, plus 3
                // for every row after the second. Tracing it gives y = 180 for row 0, 250 for row
                // 1 and 180 + 140 + 3 = 323 for row 2.
                Vector2 pos = new Vector2(0, RingtoneStartY + i * RingtoneDisplay.Height + Math.Max(0,i-1) * RingtoneSpacing);
                display.Position = pos;

                Controls.Add(display);
            }
        }

        private void LoadLoadingAnimation()
        {
            _loadingAnimation = new AnimatedSprite();

            // The sprite comes from the always-loaded sheet, so it does not depend on this
            // screen's own content.
            var spriteSheet = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet;
            var animationSettings = new AnimationSettings(2, 2, 4,
                8 * 2, 0, Vector2.Zero,
                spriteSheet.GetRectangle("HighScoreLoading"), 0);

            var animation = new Animation(spriteSheet.GetSprite("HighScoreLoading").CurrentTexture, animationSettings);
            var animationState = new AnimationState(animation);

            _loadingAnimation.LoadContent(animationState);
            // The animation is centred horizontally at x = 240, at y = 800 / 2 - 100 = 300.
            _loadingAnimation.Position = new Vector2(480 / 2, 800 / 2 - 100);
            // The animation is updated once so it has a valid state before the first frame update.
            _loadingAnimation.Update(0);
        }


        /// <summary>
        /// Loads the ringtones when the screen is shown
        /// </summary>
        public override void OnShown()
        {
            base.OnShown();

            // Sound effects are loaded here rather than in LoadContent, so they use memory only
            // while the screen is shown. Until this finishes, rows ignore taps and installs.
            _player.LoadRingtones();

            // Game music and other media are silenced so the previews can be heard. OnRemoving
            // undoes both calls.
            GameComponents.Instance.Audio.Soundtrack.Pause();
            GameComponents.Instance.Audio.StopOtherPlayback();
        }

        /// <summary>
        /// Unloads all ringtones when the screen is removed
        /// </summary>
        public override void OnRemoving()
        {
            base.OnRemoving();

            // Stopping comes before unloading so no instance is still playing when its content is
            // released. StopAll also raises PlayEnded, which resets every row to its play icon.
            _player.StopAll();
            _player.UnloadRingtones();
            
            GameComponents.Instance.Audio.Soundtrack.Resume();
            GameComponents.Instance.Audio.ResumeOtherPlayback();
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // This runs every frame, so outside music that starts again while the screen is open
            // is stopped again.
            if (MediaPlayer.State != MediaState.Paused)
            {
                //other music is not paused, stop it
                GameComponents.Instance.Audio.StopOtherPlayback();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The player polls its instances here to find out when a preview has ended on its own.
            _player.Update();
            _loadingAnimation.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // While sounds are unloaded, the rows are dimmed by 0.5 and the loading animation is
            // drawn on top.
            if (!_player.RingtonesLoaded)
            {
                GameComponents.Instance.GlassPane.FadeToBlack(0.5f);
                _loadingAnimation.Draw(gameTime);
            }
        }

        /// <summary>
        /// Loads, plays and installs ringtones
        /// </summary>
        private class RingtonePlayer
        {
            #region Event delegates

            public delegate void RingtoneHandler(string key);


            #endregion
            #region Events and Event stuff

            /// <summary>
            /// Called when a ringtone starts playing
            /// </summary>
            public event RingtoneHandler PlayStarted;

            /// <summary>
            /// Called when ringtones stop playing
            /// </summary>
            public event RingtoneHandler PlayEnded;

            #endregion

            /// <summary>
            /// Names of our ringtones
            /// </summary>
            private string[] _names;
            /// <summary>
            /// A separate ContentManager lets Unload release only the ringtone sounds and leave the
            /// game's shared content loaded.
            /// </summary>
            private ContentManager _content;
            private bool _loaded;
            /// <summary>
            /// Maps each ringtone name to the single instance used to play it. The map is empty
            /// whenever the ringtones are unloaded.
            /// </summary>
            private Dictionary<string, SoundEffectInstance> _soundEffectInstances;
            /// <summary>
            /// Set by PlayRingtone. It is cleared by StopAll, or by Update once no instance is
            /// still playing.
            /// </summary>
            private bool _isPlaying;
            private SaveRingtoneTask _saveRingtoneChooser;

            /// <summary>
            /// Check if ringtones are currently loaded
            /// </summary>
            public bool RingtonesLoaded
            {
                get
                {
                    return _loaded;
                }
            }
            
            public RingtonePlayer(string[] ringtoneNames)
            {
                _names = ringtoneNames;
                _content = new ContentManager(GameComponents.Instance.Game.Services, "Content");
                _soundEffectInstances = new Dictionary<string, SoundEffectInstance>(ringtoneNames.Length);

                //we use the Phone save ringtone chooser
                _saveRingtoneChooser = new SaveRingtoneTask();
                // The handler is attached once here, so it runs after every Show.
                _saveRingtoneChooser.Completed += new EventHandler<TaskEventArgs>(SaveRingtoneChooserCompleted);
            }


            public void Update()
            {
                // There is no play-finished callback, so each frame checks whether any instance is
                // still in the Playing state. When none is, the handler raises PlayEnded once with
                // a null key.
                if (_isPlaying)
                {
                    //check if all instances are done playing
                    bool done = true;
                    foreach (var kv in _soundEffectInstances)
                    {
                        if (kv.Value.State == SoundState.Playing)
                        {
                            done = false;
                            break;
                        }
                    }

                    if(done)
                    {
                        _isPlaying = false;
                        OnPlayFinished(null);
                    }
                }
            }

            /// <summary>
            /// Handlers receive whatever key is passed here. Update passes null, and StopAll passes
            /// the name about to play, or null.
            /// </summary>
            private void OnPlayFinished(string except)
            {
                if (PlayEnded != null)
                    PlayEnded(except);
            }

            private void OnPlayStarted(string key)
            {
                if (PlayStarted != null)
                    PlayStarted(key);
            }

            /// <summary>
            /// Load all ringtones
            /// </summary>
            public void LoadRingtones()
            {
                // Each name is loaded from "Sounds/Ringtones/{name}". If one load throws, _loaded
                // stays false and the screen keeps showing the loading overlay.
                foreach (string name in _names)
                {
                    //load sound
                    SoundEffect effect = _content.Load<SoundEffect>(string.Format("Sounds/Ringtones/{0}", name));
                    //create instance
                    SoundEffectInstance instance = effect.CreateInstance();

                    //.. and save it
                    _soundEffectInstances[name] = instance;
                }

                _loaded = true;
            }

            /// <summary>
            /// Unload all ringtones
            /// </summary>
            public void UnloadRingtones()
            {
                // Clearing first drops every reference to the instances before Unload releases the
                // effects behind them.
                _soundEffectInstances.Clear();

                //this should unload all sound effects...
                _content.Unload();

                _loaded = false;
            }

            /// <summary>
            /// Plays a ringtone by name
            /// </summary>
            public void PlayRingtone(string name)
            {
                // An unknown name, or any name while the ringtones are unloaded, does nothing and
                // raises no event.
                if (!_soundEffectInstances.ContainsKey(name))
                {
                    return;
                }

                //stop any ongoing sound
                StopAll(name);

                //now play our current sound
                SoundEffectInstance s = _soundEffectInstances[name];
                s.Play();

                _isPlaying = true;

                OnPlayStarted(name);
            }

            /// <summary>
            /// Every instance is stopped, not only the one that is playing, so it does not matter
            /// which one was active.
            /// </summary>
            private void StopAll(string name)
            {
                foreach (var s in _soundEffectInstances)
                {
                    s.Value.Stop();
                }

                OnPlayFinished(name);

                _isPlaying = false;
            }

            public void StopAll()
            {
                StopAll(null);
            }

            /// <summary>
            /// Installs ringtone given its name
            /// </summary>
            internal void InstallRingtone(string key)
            {
                // Any preview is stopped before the system dialog opens.
                StopAll();

                // The installed file comes from the packaged mp3 at "Mango/Ringtones/{key}.mp3",
                // not from the loaded sound effect. The stream stays open only until it has been
                // copied.
                using (Stream s = TitleContainer.OpenStream(string.Format("Mango/Ringtones/{0}.mp3", key)))
                {
                    string isoFile = SaveToIsoStorage(key, s);

                    // The display name is looked up with the bare key, while rows use the "ring_"
                    // + key resource.
                    _saveRingtoneChooser.DisplayName = Strings.ResourceManager.GetString(key, Strings.Culture);
                    // For key "main" the source is "isostore:/Ringtone_main.mp3".
                    _saveRingtoneChooser.Source = new Uri("isostore:/" + isoFile);
                    _saveRingtoneChooser.IsShareable = true;

                    //maybe exact type doesn't exist on this device... Whatever, it shouldn't crash us
                    try
                    {
                        // Exceptions other than InvalidOperationException are not caught here.
                        _saveRingtoneChooser.Show();
                    }
                    catch (InvalidOperationException) { }
                }
            }

            /// <summary>
            /// A file that already exists is reused as it is and not copied again. Only the name is
            /// returned, and the caller builds the isostore URI from it.
            /// </summary>
            private string SaveToIsoStorage(string key, Stream ringtoneStream)
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();

                String fileName = RingtoneFileName(key);

                //do not save if it already exists
                if (storage.FileExists(fileName))
                {
                    return fileName;
                }

                using (Stream isoStream = storage.CreateFile(fileName))
                {
                    ringtoneStream.CopyTo(isoStream);
                    isoStream.Close();
                }

                return fileName;
            }

            private string RingtoneFileName(string key)
            {
                // For example, key "victory" gives "Ringtone_victory.mp3". SaveToIsoStorage and
                // DeleteAllFromIsoStore use the same name.
                return "Ringtone_" + key + ".mp3";
            }

            private void SaveRingtoneChooserCompleted(object sender, TaskEventArgs e)
            {
                //provide some visual feedback to user. He will surely be happy to hear
                //if ringtone has been installed, or something else happened

                if (e.Error != null)
                {
                    // Every message box is shown only if the guide is not already visible, so a
                    // second guide dialog is never opened.
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox(Strings.RingtoneError,
                            Strings.RingtoneErrorDescription, new string[] { Strings.Ok },
                                0, MessageBoxIcon.Error, null, null);

                    }
                }
                else
                {
                    // Any result other than OK, such as a cancel, reports that the ringtone was
                    // not installed.
                    switch (e.TaskResult)
                    {
                        case TaskResult.OK:
                            {
                                if (!Guide.IsVisible)
                                {
                                    Guide.BeginShowMessageBox(Strings.RingtoneInstalled,
                                        Strings.RingtoneInstalledDescription, new string[] { Strings.Ok },
                                            0, MessageBoxIcon.None, null, null);
                                }
                                break;
                            }
                        default:
                            {
                                if (!Guide.IsVisible)
                                {
                                    Guide.BeginShowMessageBox(Strings.RingtoneNotInstalled,
                                        Strings.RingtoneNotInstalledDescription, new string[] { Strings.Ok },
                                            0, MessageBoxIcon.None, null, null);
                                }
                                break;
                            }
                    }
                }

                //clean up. It's easier.
                SaveRingtoneTask t = (SaveRingtoneTask)sender;
                // The copy in isolated storage is deleted whatever the outcome was. With no
                // Source, the code falls back to removing every known ringtone file.
                if (t.Source != null)
                {
                    // AbsolutePath of the isostore URI is used as the storage path of the file.
                    DeleteFromIsoStore(t.Source.AbsolutePath);
                }
                else
                {
                    DeleteAllFromIsoStore();
                }
            }

            private void DeleteFromIsoStore(string fileName)
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                if (storage.FileExists(fileName))
                {
                    storage.DeleteFile(fileName);
                }
            }

            private void DeleteAllFromIsoStore()
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                // The names come from the loaded instances, so after UnloadRingtones has cleared
                // them this loop deletes nothing.
                foreach(string key in _soundEffectInstances.Keys)
                {
                    String fileName = RingtoneFileName(key);
                    if (storage.FileExists(fileName))
                    {
                        storage.DeleteFile(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Display a single ringtone
        /// </summary>
        private class RingtoneDisplay : PanelBase
        {
            private static readonly Vector2 _btnSize = new Vector2(50, 50);
            private static readonly Vector2 _sensorOffset = new Vector2(0, 0);
            private static readonly Vector2 _playSpriteOffset = new Vector2(10, 10);
            /// <summary>
            /// The install button starts at x = 480 - 50 - 10 = 420, which leaves a 10-pixel right
            /// margin for the 50-pixel button.
            /// </summary>
            private static readonly Vector2 _installBtnOffset = new Vector2(480 - _btnSize.X - 10, 10);
            /// <summary>
            /// This is the row height that RingtoneScreen uses to stack the rows.
            /// </summary>
            public const float Height = 70;

            

            /// <summary>
            /// The text offset is computed once from the measured text size, so changing the text
            /// later would not centre it again.
            /// </summary>
            private readonly Vector2 _textOffset;
            private readonly Color TextColor = Color.Black;
            private readonly Color SpriteColor = Color.Black;

            private GameComponents _components = GameComponents.Instance;

            private UserControls.FancyButtons.Button _installBtn;
            private StaticSprite _playSprite, _stopSprite;
            private bool _isPlaying;
            private SimpleTextBlock _text;
            private TouchSensor _sensor;
            private string _key;
            private RingtonePlayer _player;
            

            public RingtoneDisplay(string key, ISpriteSheet sheet, RingtonePlayer player)
            {
                GameComponents c = GameComponents.Instance;

                _key = key;
                _player = player;

                //get our sprites from spritesheet
                _playSprite = sheet.GetSprite("PlayRingtone");
                _stopSprite = sheet.GetSprite("StopRingtone");
                StaticSprite installSprite = sheet.GetSprite("InstallRingtone");
                _installBtn = new UserControls.FancyButtons.Button(installSprite);

                //and colors
                _playSprite.Color = _stopSprite.Color = installSprite.Color = SpriteColor;

                // The label uses the "ring_" + key resource, for example "ring_main".
                _text = new SimpleTextBlock(Strings.ResourceManager.GetString("ring_" + key, Strings.Culture), c.Fonts[EFont.CartonSix46]);
                _text.Color = TextColor;
                
                // The sensor starts at the row's left edge and is 410 wide, ending before the
                // install button at x = 420. Taps on the button therefore do not also toggle the
                // preview.
                _sensor = new TouchSensor(new Vector2(410/*tuned*/, Height), ChickenGestureType.Tap);
                _sensor.Tapped += SensorTapped;
                _installBtn.Click += InstallClick;

                //center text
                _textOffset = new Vector2(60 + (360 - _text.Size.X) / 2, (_sensor.Size.Y - _text.Size.Y) / 2);

                // The play and stop sprites are not added as controls. Draw shows exactly one of
                // them, and the Position and Alpha overrides keep both of them in step with the
                // row.
                AddControl(_installBtn);
                AddControl(_text);
                AddControl(_sensor);


                _isPlaying = false;
                // All rows share one player, so every row receives every start and end event and
                // filters them itself.
                _player.PlayEnded += Player_PlayEnded;
                _player.PlayStarted += Player_PlayStarted;
            }

            /// <summary>
            /// Called when ringtone play started
            /// </summary>
            private void Player_PlayStarted(string key)
            {
                // Only the row whose key matches, ignoring case, switches to its stop icon. A null
                // key never matches.
                if (key == null || !key.Equals(_key, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _isPlaying = true;
            }

            /// <summary>
            /// Called when ringtone play ended
            /// </summary>
            private void Player_PlayEnded(string key)
            {
                // The key is ignored because every end event means that all instances were stopped
                // or have finished.
                _isPlaying = false;
            }

            private void InstallClick(UserControls.FancyButtons.Button source)
            {
                // In trial mode a buy prompt is shown, with a callback that opens the Marketplace,
                // and nothing is installed.
                if(_components.IsTrial)
                {
                    MessageBoxScreen.Show(Strings.TrialFeatureNotAvailable, Strings.BuyTheGameTitle,
                        "PigIcon", "BtnCancel", "BtnOkay", Strings.No.ToUpper(), Strings.Yes.ToUpper(), () => 
                        Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.One));
                    return;
                }

                // An install is ignored until the sounds are loaded.
                if (_player.RingtonesLoaded)
                {
                    _player.StopAll();
                    _player.InstallRingtone(_key);
                }
            }

            /// <summary>
            /// Tap event to control sounds
            /// </summary>
            private void SensorTapped(TouchSensor sender, TouchEventArgs<TapGesture> args)
            {
                if (!_player.RingtonesLoaded)
                {
                    return;
                }

                // Tapping the playing row stops it, and tapping any other row starts that row's
                // sound. PlayRingtone stops all instances before it plays, so only one sound plays
                // at a time.
                if (_isPlaying)
                {
                    _player.StopAll();
                    return;
                }


                _player.PlayRingtone(_key);
            }

            public override void Draw(GameTime time)
            {
                base.Draw(time);
                // The stop icon is drawn while this row's sound plays and the play icon otherwise.
                // Both icons sit at the same offset.
                if (_isPlaying)
                {
                    _stopSprite.Draw(time);
                }
                else
                {
                    _playSprite.Draw(time);
                }
            }

            public override Microsoft.Xna.Framework.Vector2 Position
            {
                get
                {
                    return base.Position;
                }
                set
                {
                    // Setting the position moves every child by its fixed offset. This is how
                    // LoadContent lays out a whole row with a single assignment.
                    base.Position = value;
                    _sensor.Position = value + _sensorOffset;

                    _playSprite.Position = value + _playSpriteOffset;
                    _stopSprite.Position = value + _playSpriteOffset;
                    _installBtn.TopLeft = value + _installBtnOffset;
                    _text.Position = value + _textOffset;
                }
            }

            public override float Alpha
            {
                get
                {
                    return base.Alpha;
                }
                set
                {
                    // Both icons get the alpha here because they are not registered with
                    // AddControl.
                    base.Alpha = value;
                    _playSprite.Alpha = value;
                    _stopSprite.Alpha = value;
                }
            }
        }
    }
}
