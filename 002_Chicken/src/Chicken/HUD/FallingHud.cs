/*
 * Runs the heads-up display for the falling phase. It builds the optional viewers chosen by a
 * HudConfig and turns either accelerometer tilt or touch position into a horizontal value,
 * PositionX, in roughly -1..1. That value places a laser dot on screen and gives a world-space
 * LevelPositionX. Initialize must run after construction and before Update, Draw, HandleInput or
 * Reset, since those read _hudConfig and ChunkProgressViewer. Each frame HandleInput sets the
 * position and touch flags and raises the non-HUD events, Update advances the viewers, the
 * time-slowing dialog and the fade, and Draw renders them with the score stacked above the
 * progress drawer.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Motions;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Chicken.Environment;
using Chicken.Screens.Gameplay;
using Chicken.Score;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Chicken.Player;

namespace Chicken.HUD
{
    public class FallingHud : PanelBase
    {
        #region Components and vars

		/// <summary>
		/// Raised from HandleInput with the current touches that are not Invalid and not over a
		/// delayed effect. The list passed is the shared _touches field, which is cleared and
		/// refilled on the next call, so a handler must copy it to keep it.
		/// </summary>
		public event Action<List<TouchLocation>> NonHudTouch;
		/// <summary>
		/// Raised with the positions of this frame's taps that are not over a delayed effect; like
		/// NonHudTouch, it hands out the reused _tapPositions list.
		/// </summary>
		public event Action<List<Vector2>> NonHudEasyTap;

        /// <summary>
        /// Length of the accelerometer smoothing window: SetPositionX averages the last 12 tilt
        /// samples.
        /// </summary>
        private const int PositionXNumber = 12;
        /// <summary>
        /// Touch mode scales the -1..1 screen value by this, so a touch at the screen edge gives
        /// ±1.3; the touch path does not clamp the result.
        /// </summary>
        private const float PositionXByTouchMultiplier = 1.3f;
        /// <summary>
        /// In touch mode only a valid touch with screen Y below this counts as touching the screen;
        /// touches lower down still steer but leave IsTouchingScreen false.
        /// </summary>
        private const float DecelerateByTouchYLimit = 400f;

        private readonly GameComponents components = GameComponents.Instance;
        private ISpriteSheet _sheet;
        private HudConfig _hudConfig;
        private ProgressDrawer _progressDrawer;

        private ExperimentProgressIndicator _experimentProgressIndicator;

        private ScoreViewer _scoreViewer;
        private MultiplierViewer _multiplierViewer;
        private CheckpointViewer _checkpointViewer;
        public LivesViewer LivesViewer;
        private EffectsViewer _effectsViewer;

        private readonly List<TouchLocation> _touches =
            new List<TouchLocation>(4);

        private readonly List<Vector2> _tapPositions
            = new List<Vector2>(4);

        /// <summary>
        /// Fade level for the progress viewer: it stays at 1 while visible and drops by 0.065 per
        /// Update once IsVisible is false, going below zero after 16 updates (1 - 16*0.065 =
        /// -0.04).
        /// </summary>
        private float _alpha = 1f;
        public bool IsVisible;
        /// <summary>
        /// Mirrors PositionX both in the drawn laser dot and in LevelPositionX.
        /// </summary>
        public bool IsInverted;

        
        private StaticSprite _laserPoint;
        private TimeSlowingDialogFactory _dialogFactory;
        private TimeSlowingDialog _timeSlowingDialog;

        /// <summary>
        /// Horizontal control value, about -1 (left) to 1 (right); accelerometer input clamps it to
        /// that range, while touch input can reach ±1.3.
        /// </summary>
        public float PositionX;
        public float LevelPositionX;

        /// <summary>
        /// Sliding window of recent tilt samples, kept at exactly PositionXNumber entries so that
        /// SetPositionX can Dequeue before every Enqueue.
        /// </summary>
        private readonly Queue<float> _positionsX
            = new Queue<float>(PositionXNumber);

        #endregion

        #region Public methods and properties

        public FallingHud(ISpriteSheet sheet)
        {
            IsVisible = true;

            // Create the initial xDistance queue. 
            for (int i = 0; i < PositionXNumber; i++)
            {
                // Prefilling with zeros keeps the first Dequeue from failing on an empty queue and
                // makes the early average ease in from the centre.
                _positionsX.Enqueue(0f);
            }


            this._sheet = sheet;
        }

        /// <summary>
        /// Builds each viewer whose Ignore flag in hudConfig is false, loading sprites from the
        /// sheet given to the constructor. The score viewer is made first because its height sizes
        /// the progress indicator. Viewers passed to AddControl join the panel's control
        /// collection, while the score viewer and the progress indicator are updated and drawn
        /// directly by this class.
        /// </summary>
        public void Initialize(float progressBarLength, HudConfig hudConfig, ProgressDrawer progressDrawer)
        {
            this._hudConfig = hudConfig;

            CreateLaserPoint();

            // The chunk progress viewer is created whatever the config says, because SetAlpha,
            // Update and Reset use it unconditionally.
            CreateProgressViewer(progressBarLength);


            int scoreViewerHeight = 0;
            if (!hudConfig.IgnoreScoreViewer)
            {
                _scoreViewer = new ScoreViewer(GameComponents.Instance.GameplayScreen.ScoreKeeper);
                _scoreViewer.LoadContent(_sheet);
                scoreViewerHeight = _scoreViewer.Height;
            }

            if (!hudConfig.IgnoreProgressIndicator)
            {
                _progressDrawer = progressDrawer;

	            _experimentProgressIndicator = new ExperimentProgressIndicator();
                _experimentProgressIndicator.LoadContent(_sheet);
                // The indicator's height covers both the score and the bar: 55 plus the bar height
                // when the score is shown, only the bar height when it is ignored.
                _experimentProgressIndicator.SetHeight(scoreViewerHeight + _progressDrawer.ProgressBarHeight);
            }

            if (!hudConfig.IgnoreMultiplierViewer)
            {
                _multiplierViewer = new MultiplierViewer(components.GameplayScreen.ScoreKeeper);
                _multiplierViewer.LoadContent(_sheet);

                //multiplier is in the control collection
                AddControl(_multiplierViewer);
            }

            if (!hudConfig.IgnoreChunkCountViewer)
            {
                _checkpointViewer = new CheckpointViewer();
                _checkpointViewer.LoadContent(_sheet);

                AddControl(_checkpointViewer);
            }

            if (!hudConfig.IgnoreLivesViewer)
            {
                LivesViewer = new LivesViewer();
                LivesViewer.LoadContent(_sheet);
                AddControl(LivesViewer);
            }

            if (!hudConfig.IgnoreEffectsViewer)
            {
                _effectsViewer = new EffectsViewer();
                AddControl(_effectsViewer);
            }

            // Pushes the current _alpha, which is 1 after construction, into the chunk progress
            // viewer.
            SetAlpha();
        }

        public void ShowTimeSlowingDialogConfig()
        {
            ShowTimeSlowingDialogConfig(_hudConfig.TimeSlowingDialogFactory);
        }

        /// <summary>
        /// Only stores the factory; the next Update creates, shows and first-updates the dialog,
        /// then clears the factory so it runs once.
        /// </summary>
        public void ShowTimeSlowingDialogConfig(TimeSlowingDialogFactory dialogFactory)
        {
            _dialogFactory = dialogFactory;
        }

        /// <summary>
        /// Returns the HUD to its start state. It refills the tilt window with zeros, centres the
        /// dot, restores full opacity, resets each present viewer, finishes any running dialog and
        /// re-arms the dialog from the config.
        /// </summary>
        public void Reset()
        {
            _positionsX.Clear();

            // Create the initial xDistance queue. 
            for (int i = 0; i < PositionXNumber; i++)
            {
                _positionsX.Enqueue(0f);
            }

            PositionX = 0;
            // LevelPositionX is recomputed at once so it reflects the centred dot and the current
            // camera.
            UpdateLevelPositionX();

            _alpha = 1f;
            SetAlpha();
            IsVisible = true;

            ChunkProgressViewer.Reset();
            if (!_hudConfig.IgnoreChunkCountViewer)
            {
                _checkpointViewer.Reset();
            }

            if (!_hudConfig.IgnoreLivesViewer)
            {
                LivesViewer.Reset();
            }

            if(!_hudConfig.IgnoreEffectsViewer)
            {
                _effectsViewer.Reset();
            }
            

            if (_timeSlowingDialog != null)
            {
                _timeSlowingDialog.ForceFinish();
                _timeSlowingDialog = null;
            }
            // Re-arms from _hudConfig; if the config holds no factory, _dialogFactory becomes null
            // and no dialog appears.
            ShowTimeSlowingDialogConfig();

            if (!_hudConfig.IgnoreMultiplierViewer)
            {
                _multiplierViewer.Reset();
            }

            if (!_hudConfig.IgnoreProgressIndicator && !_hudConfig.IgnoreScoreViewer)
            {
                _scoreViewer.Reset();
            }
        }

        #endregion

        #region Methods

        private void CreateLaserPoint()
        {
            _laserPoint = _sheet.GetSprite("LaserDot");
        }

        private void CreateProgressViewer(float progressBarLength)
        {
            ChunkProgressViewer = new ChunkProgressViewer(_sheet);
            ChunkProgressViewer.ReinitializeProgressBar(0.0f, progressBarLength);
        }


        /// <summary>
        /// Recomputes LevelPositionX from the current PositionX and camera, then records
        /// progressInCheckpoint as a death mark on the chunk bar.
        /// </summary>
        public void ChickenJustDied(float progressInCheckpoint)
        {
            RecenterPoint();
            
            if (ChunkProgressViewer != null)
            {
                ChunkProgressViewer.AddNewDeathMark(progressInCheckpoint);
            }
        }

        private void RecenterPoint()
        {
            UpdateLevelPositionX();
        }

        public void ReEnteredChunk(LevelChunk newChunk)
        {
            ReinitializeChunkProgressBar(newChunk);
        }

        /// <summary>
        /// Unlike ReEnteredChunk, entering a chunk for the first time also clears the stored death
        /// marks, so marks carry over only when the same chunk is re-entered.
        /// </summary>
        public void EnteredNewUnmetChunk(LevelChunk newChunk)
        {
            ReinitializeChunkProgressBar(newChunk);
            if (ChunkProgressViewer != null)
            {
                ChunkProgressViewer.DeathMarkPositions.Clear();
            }
        }

        private void ReinitializeChunkProgressBar(LevelChunk newChunk)
        {
            if (ChunkProgressViewer != null)
            {
                ChunkProgressViewer.ReinitializeProgressBar(newChunk.ProgressBarStart, newChunk.ProgressBarEnd);
            }
        }
        #endregion 

        #region Update

        /// <summary>
        /// Uses two clocks. Base controls and the chunk progress viewer run on slowedDownTime,
        /// while the indicator, the score viewer and the time-slowing dialog run on realTime, so
        /// they keep normal speed while gameplay is slowed.
        /// </summary>
        public void Update(GameTime realTime, GameTime slowedDownTime)
        {
            base.Update(slowedDownTime);

            ChunkProgressViewer.Update(slowedDownTime);


            // Without the progress indicator, the score is placed from the origin with zero width.
            Vector2 topLeft = Vector2.Zero;
            float width = 0f;
            if (!_hudConfig.IgnoreProgressIndicator)
            {
				_experimentProgressIndicator.Update(realTime);

				topLeft = _experimentProgressIndicator.Position;
                width = _experimentProgressIndicator.Size.X;
            }

            if (!_hudConfig.IgnoreScoreViewer)
            {
                _scoreViewer.Update(realTime);
                // Centres the score horizontally inside the indicator, 3 px below its top; an
                // indicator width of 200 and a score width of 80 give an X offset of 60.
                _scoreViewer.Position = topLeft + 
                    new Vector2(0.5f * (width - _scoreViewer.ScoreSize.X), 3);
            }

	        // A pending factory takes priority: the new dialog is created and shown this frame and
	        // replaces any existing dialog reference.
	        if (_dialogFactory != null)
	        {
				_timeSlowingDialog = _dialogFactory.CreateDialog();
				_timeSlowingDialog.Show();
				_timeSlowingDialog.Update(realTime); 
				
				_dialogFactory = null;
	        }
	        else if (_timeSlowingDialog != null)
	        {
				// A finished dialog is dropped here, so Draw and HandleInput no longer see it from
				// the next call on.
				if (_timeSlowingDialog.IsFinished)
				{
					_timeSlowingDialog = null;
				}
				else
				{
					_timeSlowingDialog.Update(realTime);			
				}
	        }

            // Fades only while hidden; the new value reaches the progress viewer through SetAlpha
            // in Draw.
            if(!IsVisible && _alpha > 0)
            {
                _alpha -= 0.065f;
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws in this order: base controls, chunk bar, laser dot, dialog, then the progress
        /// indicator, the score and the progress drawer.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (!_hudConfig.IgnoreChunkProgressViewer)
            {
                ChunkProgressViewer.Draw(gameTime);            
            }

            if (!IsVisible)
            {
                SetAlpha();
            }
            
            // Maps PositionX from -1..1 onto a 480-pixel width at a fixed Y of 400; PositionX 0.65
            // gives X = (1.65/2)*480 = 396, and IsInverted mirrors it.
            Renderer.DrawGraphics(_laserPoint, 
                new Vector2((PositionX * (IsInverted ? -1 : 1) + 1f) / 2f *
                            480f, 400),
                             Color.White);

	        if (_timeSlowingDialog != null)
	        {
				_timeSlowingDialog.Draw(gameTime); 
	        }
	        

	        // Height of the score block, 0 when the score viewer is ignored; it is used to place
	        // the progress drawer below the score.
	        int height = 0;
            if (!_hudConfig.IgnoreProgressIndicator)
            {
                _experimentProgressIndicator.Draw(gameTime);
            }

            if (!_hudConfig.IgnoreScoreViewer)
            {
                _scoreViewer.Draw(gameTime);
                height = _scoreViewer.Height;
            }

	        if (!_hudConfig.IgnoreProgressIndicator)
            {
                // With the score shown, the drawer starts 55 px below the indicator's top.
                var position = _experimentProgressIndicator.Position + Vector2.UnitY * height;
                _progressDrawer.DrawProgress(gameTime, position, _experimentProgressIndicator.Size);
            }            
        }

        private void SetAlpha()
        {
            ChunkProgressViewer.Alpha = _alpha;
        }

        #endregion
        
        #region Input

        public bool IsTouchingScreen { get; protected set; }
        public bool StartedTouchingScreen { get; protected set; }

        /// <summary>
        /// Picks one control scheme per frame from the user's setting. It then hides a visible
        /// time-slowing dialog on the frame a touch begins, and finally raises the non-HUD events.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (!_hudConfig.IgnoreProgressIndicator)
            {
                _experimentProgressIndicator.HandleInput(input);
            }

            bool useAccelerometer = !components.UserTemplate.IsUsingTouchInput;
            if (useAccelerometer)
            {
                SetInputByAccelerometer(input);
            }
            else
            {
                SetInputByTouches(input);
            }
			

			// StartedTouchingScreen is true only on the frame a touch begins, so holding a touch
			// does not trigger this again.
			if (StartedTouchingScreen && _timeSlowingDialog != null && _timeSlowingDialog.IsVisible)
			{
				_timeSlowingDialog.Hide();				
			}

			TryTriggerNonHudTouches(input);
	        TryTriggerNonHudTaps(input);
        }

	    private void TryTriggerNonHudTaps(InputState input)
	    {
			GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
			_tapPositions.Clear();

		    // Taps over a delayed effect are skipped.
		    foreach (var tap in input.ChickenGestures.AnytimeTaps)
		    {
				if (!gameplayScreen.DelayedEffectManager.IsOverDelayedEffect(tap.Position))
				{
					_tapPositions.Add(tap.Position);
				}
		    }

			if (_tapPositions.Count > 0 && NonHudEasyTap != null)
				NonHudEasyTap(_tapPositions);
	    }

	    private void TryTriggerNonHudTouches(InputState input)
	    {
			GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
			_touches.Clear();

			foreach (var touchLocation in input.CurrentTouchState)
			{
				// Drops Invalid touch states along with touches over a delayed effect; Pressed,
				// Moved and Released states all pass.
				if (touchLocation.State != TouchLocationState.Invalid && !gameplayScreen.DelayedEffectManager.IsOverDelayedEffect(touchLocation.Position))
				{
					_touches.Add(touchLocation);
				}
			}

		    if (_touches.Count > 0 && NonHudTouch != null)
			    NonHudTouch(_touches);
	    }

        /// <summary>
        /// Every valid touch overwrites PositionX, so with several fingers down the last one
        /// enumerated wins. A touch at X 360 gives (720/480) - 1 = 0.5, times 1.3 = 0.65.
        /// </summary>
        private void SetInputByTouches(InputState input)
        {
            var isTap = false;

            foreach (var touchLocation in input.CurrentTouchState)
            {
                if (IsValidNonButtonTouch(touchLocation))
                {
                    // The position of the progress ball is directly connected to the position of the last touch.
                    PositionX = PositionXFromScreenPos(touchLocation.Position.X);
                    PositionX *= PositionXByTouchMultiplier;

                    // Only touches above Y 400 set isTap; lower ones still steer.
                    if (touchLocation.Position.Y < DecelerateByTouchYLimit)
                    {
                        isTap = true;
                    }
                }
            }

            SetNewlys(isTap);
            UpdateLevelPositionX();
        }

        /// <summary>
        /// Used in accelerometer mode, where a valid touch anywhere on screen counts as touching.
        /// </summary>
        private void HandleTouches(InputState input)
        {
            bool isTap = false;

            foreach (TouchLocation tl in input.CurrentTouchState)
            {
                if (IsValidNonButtonTouch(tl))
                {
                    isTap = true;
                    break;
                }
            }

            SetNewlys(isTap);
        }

        /// <summary>
        /// A touch is valid when it is Pressed or Moved (not Released or Invalid) and not over a
        /// delayed effect.
        /// </summary>
        private bool IsValidNonButtonTouch(TouchLocation tl)
        {
            GameplayScreen screen = components.GameplayScreen;

            return ((tl.State == TouchLocationState.Pressed ||
                     tl.State == TouchLocationState.Moved) &&
                    !screen.DelayedEffectManager.IsOverDelayedEffect(tl.Position));
        }

        private void SetInputByAccelerometer(InputState input)
        {
            HandleTouches(input);
            SetPositionX(input);
        }

        /// <summary>
        /// Rising-edge detection: StartedTouchingScreen is true only when the previous frame had no
        /// touch and this one has. Frames false, true, true give Started false, true, false.
        /// </summary>
        private void SetNewlys(bool newIsTap)
        {
            StartedTouchingScreen = IsTouchingScreen ? false : newIsTap;
            IsTouchingScreen = newIsTap;
        }

        private void SetPositionX(InputState inp)
        {
            // The position depends on how far the phone is tilted to the left or to the right.

            float xPointPos = inp.CurrentAccelerometerPosition.X;
            float yPointPos = inp.CurrentAccelerometerPosition.Y;

            // Front or back tilt amplifies sideways tilt: x 0.2 with y 0.5 gives 0.2 * (1 + 0.9) =
            // 0.38.
            float xDistance = xPointPos * (1f + Math.Abs(yPointPos) * 1.80f);

            // Remove the oldest position from the back.
            _positionsX.Dequeue();
            // Add the new position to the front.
            _positionsX.Enqueue(xDistance);

            float usedTotalX = 0;

            foreach (float value in _positionsX)
            {
                float xQueued = value;
                usedTotalX += xQueued;
            }

            // Compute the average from all the positions.
            usedTotalX /= PositionXNumber;

	        // Sensitivity, clamped to 0..1, becomes a gain of 1..3; a sensitivity of 0.5 gives a
	        // gain of 2.
	        float sensitivity = components.UserTemplate.Settings.AccelerometerSensitivity;
            sensitivity = MathHelper.Clamp(sensitivity, 0f, 1f);
            float sensitivityDistance = 1f + (sensitivity * 2);


            // A first sample of 0.38 among eleven zeros averages to about 0.032, and gain 2 makes
            // about 0.063; the clamp keeps larger tilts within -1..1.
            PositionX = MathHelper.Clamp((sensitivityDistance * usedTotalX), -1f, 1f);

            UpdateLevelPositionX();
        }

        /// <summary>
        /// Converts a screen X across a 480-pixel width to -1..1: 0 gives -1, 240 gives 0 and 480
        /// gives 1.
        /// </summary>
        private float PositionXFromScreenPos(float screenX)
        {
            return ((2 * screenX) / 480f) - 1;
        }

        #endregion
        /// <summary>
        /// Maps PositionX from -1..1 onto a 14.4-unit span that starts at the camera's world X;
        /// PositionX 0 gives camera X + 7.2, and IsInverted flips the side.
        /// </summary>
        public void UpdateLevelPositionX()
        {
            float invertedMultiplier = IsInverted ? -1 : 1;

            LevelPositionX =
                ((PositionX * invertedMultiplier) + 1f) / 2f * 14.4f + GameComponents.Instance.Camera.Position.X.ToWorld();
                
        }

        /// <summary>
        /// Set by CreateProgressViewer during Initialize; Update, Draw, SetAlpha, Reset,
        /// OnActivated and OnDeactivated expect it to exist.
        /// </summary>
        public ChunkProgressViewer ChunkProgressViewer { get; protected set; }

        public void OnDeactivated()
        {
            ChunkProgressViewer.OnDeactivated();
        }

        public void OnActivated()
        {
            ChunkProgressViewer.OnActivated();
        }
    }
}
