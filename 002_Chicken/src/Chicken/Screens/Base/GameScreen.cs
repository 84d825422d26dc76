/*
 * Base for screens run by the ScreenManager: it holds the screen's controls, drives its
 * transitions on and off, and passes draw and input calls to the controls. Update runs a small
 * state machine. An exiting screen transitions off and is then removed, a screen covered by
 * another transitions off into Hidden, and any other screen transitions on into Active.
 * TransitionPosition runs from 1 (fully off) to 0 (fully on), and TransitionAlpha is its
 * complement. Controls are copied into a scratch list before update and input, so controls can
 * change the list during those calls.
 */
using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens.Base
{
    public abstract class GameScreen : IResettable
    {
        /// <summary>
        /// When false, Update skips calling Update on the controls; input handling and drawing do
        /// not check it.
        /// </summary>
        public bool CanUpdateControls;

        private ScreenState _screenState;
        private ScreenState _lastScreenState;
        private bool _isExiting;
        private bool _otherScreenHadFocus;
        private bool _wasCoveredByOtherScreen;
        private bool _wasExiting;
        private ScreenGroupBase _group;
        private bool _updateControlsAlpha;
        /// <summary>
        /// Set when a transition reaches its end, so the next UpdateTransition call returns false
        /// and the state changes one frame after the position was clamped.
        /// </summary>
        private bool _wasLastTransitionFrame;

        private List<IControl> _controls = new List<IControl>();
        /// <summary>
        /// Controls that remain in Controls but are skipped by DrawControls.
        /// </summary>
        private List<IControl> _supressDraw = new List<IControl>();
        /// <summary>
        /// Scratch copy of Controls, reused by Update and HandleComponentsInput.
        /// </summary>
        private List<IControl> _tempControls = new List<IControl>();
        private TimeSpan _transitionOnTime = TimeSpan.Zero;
        private TimeSpan _transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// 1 means fully transitioned off and 0 fully on; a screen starts off.
        /// </summary>
        private float _transitionPosition = 1f;

        public List<IControl> Controls
        {
            get
            {
                return _controls;
            }
        }

        public bool IsPopup { get; protected internal set; }

        public bool SupressUndelyingUD { get; set; }

        public bool DontTombstoneMeBro { get; protected set; }

        /// <summary>
        /// Defaults to true, so in trial mode OnGainedFocus shows the trial overlay unless a
        /// subclass overrides this.
        /// </summary>
        public virtual bool IsNotAvailableInTrial
        {
            get
            {
                return true;
            }
        }

        public TimeSpan TransitionOnTime
        {
            get
            {
                return _transitionOnTime;
            }
            protected set
            {
                _transitionOnTime = value;
            }
        }

        public TimeSpan TransitionOffTime
        {
            get
            {
                return _transitionOffTime;
            }
            protected set
            {
                _transitionOffTime = value;
            }
        }

        public float TransitionPosition
        {
            get
            {
                return _transitionPosition;
            }
            set
            {
                _transitionPosition = value;
            }
        }

        public float TransitionAlpha
        {
            get
            {
                return 1f - TransitionPosition;
            }
        }

        public ScreenState ScreenState
        {
            get
            {
                return _screenState;
            }
            set
            {
                _screenState = value;
            }
        }

        protected ScreenState LastScreenState
        {
            get
            {
                return _lastScreenState;
            }
        }

        public bool IsExiting
        {
            get
            {
                return _isExiting;
            }
            protected internal set
            {
                _isExiting = value;
            }
        }

        public bool IsEntering { get; set; }

        public bool IsActive
        {
            get
            {
                // True only while transitioning on or fully on, and only if no other screen had
                // focus during the last Update.
                return !_otherScreenHadFocus &&
                       (_screenState == ScreenState.TransitionOn || _screenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        public ScreenGroupBase ScreenGroup
        {
            get
            {
                return _group;
            }
        }

        protected Chicken.Textures.ISpriteSheet SpriteSheet
        {
            get
            {
                return _group.SpriteSheet;
            }
        }

        public bool UpdateControlsAlpha
        {
            get
            {
                return _updateControlsAlpha;
            }
            set
            {
                _updateControlsAlpha = value;
            }
        }

        public GameScreen(ScreenGroupBase group, bool updateControlsAlpha = false)
        {
            IsPopup = false;
            _group = group;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // New screens start in TransitionOn at position 1 and animate in over their first
            // Updates.
            _screenState = ScreenState.TransitionOn;
            _updateControlsAlpha = updateControlsAlpha;
            CanUpdateControls = true;
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        protected void SupressDraw(IControl control)
        {
            _supressDraw.Add(control);
        }

        protected void ClearSupressedDrawControls()
        {
            _supressDraw.Clear();
        }

        protected void UnsupressDraw(IControl control)
        {
            _supressDraw.Remove(control);
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _lastScreenState = _screenState;

            if (_isExiting)
            {
                // Switches to TransitionOff only on the first exiting frame; later frames keep the
                // state.
                if (!_wasExiting)
                {
                    _screenState = ScreenState.TransitionOff;
                }

                // Once the off transition has finished, the screen removes itself from its
                // manager.
                if (!UpdateTransition(gameTime, _transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                    _wasLastTransitionFrame = false;
                }
            }
            else if (coveredByOtherScreen)
            {
                if (!_wasCoveredByOtherScreen)
                {
                    _screenState = ScreenState.TransitionOff;
                }

                // Once fully off while covered, the screen becomes Hidden and stops transitioning.
                if (_screenState == ScreenState.TransitionOff && !UpdateTransition(gameTime, _transitionOffTime, 1))
                {
                    _screenState = ScreenState.Hidden;
                    _wasLastTransitionFrame = false;
                }
            }
            else
            {
                // Screens that were covered, hidden or still transitioning off switch back to
                // TransitionOn and continue from their current position, not from 1.
                if (_wasCoveredByOtherScreen || ScreenState == ScreenState.Hidden || ScreenState == ScreenState.TransitionOff)
                {
                    ScreenState = ScreenState.TransitionOn;
                }

                if (ScreenState == ScreenState.TransitionOn && !UpdateTransition(gameTime, _transitionOnTime, -1))
                {
                    _screenState = ScreenState.Active;
                    _wasLastTransitionFrame = false;
                }
            }

            if (ScreenState != ScreenState.TransitionOff && ScreenState != ScreenState.TransitionOn)
            {
                // Clears the end flag whenever no transition is running, so the next transition
                // starts fresh.
                _wasLastTransitionFrame = false;
            }

            _otherScreenHadFocus = otherScreenHasFocus;
            _wasCoveredByOtherScreen = coveredByOtherScreen;
            _wasExiting = _isExiting;

            // Iterating a copy lets a control add or remove controls during its Update without the
            // List enumerator throwing.
            _tempControls.Clear();
            foreach (var control in _controls)
            {
                _tempControls.Add(control);
            }

            if (_updateControlsAlpha)
            {
                UpdateControlsAlphaFromTransition();
            }

            // Covered screens keep their state machine running but do not update their controls.
            if (CanUpdateControls && !coveredByOtherScreen)
            {
                foreach (var control in _tempControls)
                {
                    control.Update(gameTime);
                }
            }
        }

        public virtual void OnUncovered()
        {
        }

        public virtual void OnRemoving()
        {
        }

        public virtual void OnShown()
        {
        }

        public virtual void OnCovered()
        {
            IsEntering = false;
        }

        public virtual void OnGainedFocus()
        {
            // In trial mode, a screen marked unavailable pushes the trial overlay on top of itself
            // unless it is already exiting.
            if (IsNotAvailableInTrial && GameComponents.Instance.IsTrial && !_isExiting)
            {
                ScreenManager.AddScreen(GameComponents.Instance.MenuScreensGroup[EScreen.TrialOverlay]);
            }
        }

        public virtual void OnLostFocus()
        {
        }

        /// <summary>
        /// Moves TransitionPosition by the fraction of the duration that elapsed this frame, in the
        /// given direction (+1 toward off, -1 toward on). It returns false only on the call after
        /// the end was reached.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            if (_wasLastTransitionFrame)
            {
                return false;
            }

            float transitionDelta;
            if (time == TimeSpan.Zero)
            {
                // A zero duration covers the whole distance in one frame.
                transitionDelta = 1f;
            }
            else
            {
                // Frame time is capped at 60 ms so a stall does not skip the animation. With a 0.5
                // s transition, a 16.7 ms frame adds about 0.033, while a 200 ms hitch adds 0.12
                // instead of 0.4.
                double elapsed = Math.Min(gameTime.ElapsedGameTime.TotalMilliseconds, 60d);
                transitionDelta = (float)(elapsed / time.TotalMilliseconds);
            }

            _transitionPosition += transitionDelta * direction;

            if ((direction < 0 && _transitionPosition <= 0f) || (direction > 0 && _transitionPosition >= 1f))
            {
                _transitionPosition = MathHelper.Clamp(_transitionPosition, 0f, 1f);
                _wasLastTransitionFrame = true;
            }

            return true;
        }

        private void UpdateControlsAlphaFromTransition()
        {
            // Applies only during transitions; once a screen is Active or Hidden, control alpha
            // keeps its last value.
            if (ScreenState == ScreenState.TransitionOff || ScreenState == ScreenState.TransitionOn)
            {
                foreach (var control in _tempControls)
                {
                    control.Alpha = TransitionAlpha;
                }
            }
        }

        public virtual void HandleInput(InputState input)
        {
            HandleComponentsInput(input);
            // Controls get the input before the back button is checked.
            if (input.IsMenuCancel())
            {
                HandleBackButton();
            }
        }

        protected virtual void HandleBackButton()
        {
            ExitScreen();
        }

        protected void HandleComponentsInput(InputState input)
        {
            _tempControls.Clear();
            foreach (var control in _controls)
            {
                _tempControls.Add(control);
            }

            foreach (var control in _tempControls)
            {
                control.HandleInput(input);
            }
        }

        protected void ExitScreenIfBack(InputState input)
        {
            if (input.IsMenuCancel())
            {
                ExitScreen();
            }
        }

        public void ResetUpdateDrawSync()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
            DrawControls(gameTime);
        }

        public virtual void DrawControls(GameTime gameTime)
        {
            DrawControls(gameTime, Camera.NoCamera);
        }

        public virtual void DrawControls(GameTime time, Camera cam)
        {
            // Skips the Contains scan when nothing is suppressed.
            bool hasSupressed = _supressDraw.Count > 0;
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, cam);
            foreach (var control in _controls)
            {
                if (!hasSupressed || !_supressDraw.Contains(control))
                {
                    control.Draw(time);
                }
            }
            Renderer.EndBatch();
        }

        public virtual void Reset()
        {
            // Returns the screen to the start of its entry transition, fully off, and resets each
            // control that implements IResettable.
            ScreenState = ScreenState.TransitionOn;
            TransitionPosition = 1f;
            foreach (var control in _controls)
            {
                var resettable = control as IResettable;
                if (resettable != null)
                {
                    resettable.Reset();
                }
            }
        }

        public void ExitScreen()
        {
            // With no off transition the screen is removed at once; otherwise the flag lets Update
            // animate it off and then remove it.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
                return;
            }
            _isExiting = true;
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual void UndeadProcessResume()
        {
        }
    }
}
