/*
 * Draws the chicken from five animation states built from a sprite sheet. Each update copies the
 * current state's texture, source rectangle and origin into this render element. While the death
 * clip is playing, it replaces both update and draw. The class raises events when flip, rotation,
 * scale or the running animation changes, and when the death clip reaches its peak. The animation
 * index, rotation, flip and death flag are stored under the owner name on deactivation and
 * restored on activation. InitAnimationSettings or Clone must run before Update or Draw, because
 * the animation states are unset until then.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using Chicken.Textures;
using Chicken.Motions;

using DevMobile = Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Player
{
    public class ChickenGraphics : RenderElement2D
    {
        public delegate void SpriteEffectsChangedHandler(SpriteEffects oldEffects, SpriteEffects newEffects);

        public event SpriteEffectsChangedHandler SpriteEffectsChanged;

        public delegate void RotationChangedHandler(float oldRotation, float newRotation);

        public event RotationChangedHandler RotationChanged;

        public delegate void DeathAnimtionHandler();

        public event DeathAnimtionHandler DeathAnimationEnded;

        public delegate void AnimationStartedHandler();

        public event AnimationStartedHandler AnimationStarted;

        public delegate void ScaleChangedHandler(float oldScale, float newScale);

        public event ScaleChangedHandler ScaleChanged;

        


        /// <summary>
        /// While true, Update and Draw go to _deathClip and the normal animation stays frozen.
        /// </summary>
        private bool _isDrawingDeadAnimation;
        private string _ownerName;

        public string OwnerName
        {
            get
            {
                return _ownerName;
            }
            set
            {
                _ownerName = value;
            }
        }


        private AnimatedClip _deathClip;

        /// <summary>
        /// Each animation takes its texture and rectangle from the sheet under one shared key.
        /// Setup runs first, then the death motion is loaded through the current content manager.
        /// </summary>
        public void InitAnimationSettings(ISpriteSheet sheet)
        {
            ChickenAnimationSettings settings = new ChickenAnimationSettings();
            settings.DecelerateAnimation = new Animation(sheet.GetTexture("decelerateAnimation"),
                6, 2, 11, 32.0f, 0.0f, new Vector2(12, 20), sheet.GetRectangle("decelerateAnimation"));
            settings.DefaultAnimation = new Animation(sheet.GetTexture("defaultAnimation"),
                6, 1, 6, 16.0f, 0.0f, new Vector2(12, 15), sheet.GetRectangle("defaultAnimation"));
            settings.AccelerationAnimation = new Animation(sheet.GetTexture("accelerateAnimation"),
                8, 1, 8, 32.0f, 0.0f, new Vector2(12, 14), sheet.GetRectangle("accelerateAnimation"));
            settings.HangingAnimation = new Animation(sheet.GetTexture("hangingAnimation"),
                8, 1, 8, 16.0f, 0.0f, new Vector2(38, 20), sheet.GetRectangle("hangingAnimation"));
            settings.SlidingAnimation = new Animation(sheet.GetTexture("slidingAnimation"),
                6, 2, 12, 16.0f, 0.0f, new Vector2(-25, 20), sheet.GetRectangle("slidingAnimation"));

            Setup(settings);
            
            DevMobile.AnimationClip clip = _components.CurrentContentManager.Load<DevMobile.AnimationClip>("Motions\\chicken_death"); 
            _deathClip = new AnimatedClip();
            _deathClip.LoadContent(sheet, clip, "puf_simple_frame01", 1.5f);
            // DeathAnimationEnded is raised when the clip reaches its peak, not when its playback
            // finishes.
            _deathClip.PeakReached += new AnimatedClip.PeakEventHandler(_deathClip_PeakReached);
            
        }

        void _deathClip_PeakReached()
        {
            if (DeathAnimationEnded != null)
            {
                DeathAnimationEnded();
            }
        }

        #region Animation settings
        public class ChickenAnimationSettings
        {
            public Animation DefaultAnimation;
            public Animation DecelerateAnimation;
            public Animation AccelerationAnimation;
            public Animation HangingAnimation;
            public Animation SlidingAnimation;
        }

        #endregion

        /// <summary>
        /// The setter swaps the state without Reset and without raising AnimationStarted, unlike
        /// StartNormalAnimation.
        /// </summary>
        public AnimationState CurrentAnimation
        {
            get { return currentAnimation; }
            set { currentAnimation = value; }
        }

        /// <summary>
        /// _chickenScale holds the real draw scale, while ChickenScale exposes it relative to this
        /// value, so a ChickenScale of 1 draws at 0.5.
        /// </summary>
        private const float InitialChickenScale = .5f;

        private AnimationState currentAnimation;
        private AnimationState defaultAnimation;
        private AnimationState decelerateAnimation;
        private AnimationState accelerationAnimation;
        private AnimationState hangingAnimation;
        private AnimationState slidingAnimation;

        /// <summary>
        /// The array order defines the animation id used by AnimationId, StartAnimation and saved
        /// state: 0 default, 1 decelerate, 2 acceleration, 3 hanging, 4 sliding.
        /// </summary>
        private AnimationState[] anims;
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Tint handed to the renderer in Draw through an explicit cast to Color.
        /// </summary>
        public ValueStack<ValueItemId, Color> CColor;
        private float _chickenScale;


        public ChickenGraphics(string ownerName)
        {
            _ownerName = ownerName;
            _isDrawingDeadAnimation = false;
            SpriteEffects = SpriteEffects.None;
            _chickenScale = InitialChickenScale;
            CColor = new ValueStack<ValueItemId,Color>(Color.White);
        }

        /// <summary>
        /// The death clip is placed at the current position once, so later moves are not followed
        /// while it plays.
        /// </summary>
        public void PlayDeadAnimation()
        {
            _isDrawingDeadAnimation = true;
            _deathClip.ResetTimer();
            _deathClip.Position = Position;
            if (AnimationStarted != null)
                AnimationStarted();
        }

        /// <summary>
        /// AnimationStarted fires before the dead flag is cleared, so handlers still see the death
        /// state as active.
        /// </summary>
        public void StartNormalAnimation(EAnimationType ps)
        {
            currentAnimation = AnimationFromTypeEnum(ps);
            currentAnimation.Reset(0);

            if (AnimationStarted != null)
                AnimationStarted();
            _isDrawingDeadAnimation = false;
        }

        private AnimationState AnimationFromTypeEnum(EAnimationType ps)
        {
            switch (ps)
            { 
                case EAnimationType.Default:
                    return defaultAnimation;
                case EAnimationType.Decelerate:
                    return decelerateAnimation;
                case EAnimationType.Acceleration:
                    return accelerationAnimation;
                case EAnimationType.Hanging:
                    return hangingAnimation;
                case EAnimationType.Sliding:
                    return slidingAnimation;
                default:
                    return defaultAnimation;
            }
        }



        #region SpriteEffects
        public override SpriteEffects SpriteEffects
        {
            get
            {
                return base.SpriteEffects;
            }
            set
            {
                var oldSpeff = base.SpriteEffects;
                base.SpriteEffects = value;
                OnSpriteEffectsChanged(oldSpeff, value);
            }
        }

        /// <summary>
        /// The base value is always written, but the event fires only when the flip actually
        /// changes.
        /// </summary>
        protected virtual void OnSpriteEffectsChanged(SpriteEffects oldEff, SpriteEffects newEff)
        {
            if (SpriteEffectsChanged != null)
                if (oldEff != newEff)
                    SpriteEffectsChanged(oldEff, newEff);
        }
        #endregion
        #region Rotation
        public override float Rotation
        {
            get
            {
                return base.Rotation;
            }
            set
            {
                float oldRotation = base.Rotation;
                base.Rotation = value;
                OnRotationChanged(oldRotation, value);
            }
        }

        /// <summary>
        /// Small steps are stored without notice: going 0 → 0.005 → 0.010 raises no event, because
        /// each step is under 0.01.
        /// </summary>
        public virtual void OnRotationChanged(float oldRotation, float newRotation)
        {
            if (RotationChanged != null)
                if (Math.Abs(oldRotation - newRotation) > 0.01f)
                    RotationChanged(oldRotation, newRotation);
        }
        #endregion

        public int AnimationId
        {
            get
            {
                return AnimationToId();
            }
            set
            {
                CurrentAnimation = IdToAnimation(value);
            }
        }

        private AnimationState IdToAnimation(int value)
        {
            // The value must be 0 to 4, otherwise the array access throws.
            return anims[value];
        }

        private int AnimationToId()
        {
            for (int i = 0; i < anims.Length; ++i)
            {
                // Matches on the shared Animation rather than the state object, and falls back to
                // 0 when nothing matches.
                if (anims[i].Animation == currentAnimation.Animation)
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Ids follow the anims order, and any other id starts the default animation.
        /// </summary>
        public void StartAnimation(int id)
        {
            switch (id)
            {
                case 0:
                    StartNormalAnimation(EAnimationType.Default);
                    break;
                case 1:
                    StartNormalAnimation(EAnimationType.Decelerate);
                    break;
                case 2:
                    StartNormalAnimation(EAnimationType.Acceleration);
                    break;
                case 3:
                    StartNormalAnimation(EAnimationType.Hanging);
                    break;
                case 4:
                    StartNormalAnimation(EAnimationType.Sliding);
                    break;
                default:
                    StartNormalAnimation(EAnimationType.Default);
                    break;
            }
        }

        private void Setup(ChickenAnimationSettings settings)
        {
            defaultAnimation = new AnimationState(settings.DefaultAnimation);
            defaultAnimation.Reset(0);
            
            decelerateAnimation = new AnimationState(settings.DecelerateAnimation);
            decelerateAnimation.Reset(0);
            
            accelerationAnimation = new AnimationState(settings.AccelerationAnimation);
            accelerationAnimation.Reset(0);
            
            hangingAnimation = new AnimationState(settings.HangingAnimation);
            hangingAnimation.Reset(0);
            
            slidingAnimation = new AnimationState(settings.SlidingAnimation);
            slidingAnimation.Reset(0);
            
            currentAnimation = defaultAnimation;

            Color = Color.White;
            Rotation = 0;
            // ChickenScale is 1 here when nothing has changed the scale, but Update overwrites
            // Scale with _chickenScale on every frame.
            Scale = new Vector2(ChickenScale);
            SourceRect = null;

            anims = new AnimationState[]
            {
                defaultAnimation,
                decelerateAnimation,
                accelerationAnimation,
                hangingAnimation,
                slidingAnimation
            };

            
            // This needs currentAnimation to be set first, because it reads the current frame.
            PopulateProperties();

            // When _chickenScale is still 0.5, this computes the same value and returns without
            // raising ScaleChanged.
            ChickenScale = 1;
        }

        /// <summary>
        /// Each state is copied and rewound, so the clone animates independently of this instance
        /// from frame 0.
        /// </summary>
        public ChickenGraphics Clone(string ownerName)
        {
            ChickenGraphics chick = new ChickenGraphics(ownerName);

            chick.defaultAnimation = defaultAnimation.GetCopy();
            chick.defaultAnimation.Reset(0);

            chick.decelerateAnimation = decelerateAnimation.GetCopy();
            chick.decelerateAnimation.Reset(0);

            chick.accelerationAnimation = accelerationAnimation.GetCopy();
            chick.accelerationAnimation.Reset(0);

            chick.hangingAnimation = hangingAnimation.GetCopy();
            chick.hangingAnimation.Reset(0);

            chick.slidingAnimation = slidingAnimation.GetCopy();
            chick.slidingAnimation.Reset(0);

            CopyFields(chick);

            // This points the clone at its own default state, so updating the clone never advances
            // this instance's state.
            chick.currentAnimation = chick.defaultAnimation;
            chick.StartNormalAnimation(EAnimationType.Default);
            
            chick.anims = new AnimationState[]
            {
                chick.defaultAnimation,
                chick.decelerateAnimation,
                chick.accelerationAnimation,
                chick.hangingAnimation,
                chick.slidingAnimation
            };

            chick.PopulateProperties();

            // The scale is copied straight into the field, so the clone raises no ScaleChanged.
            chick._chickenScale = _chickenScale;

            return chick;
        }

        public override void Update(GameTime time)
        {
            if (!_isDrawingDeadAnimation)
            {
                float seconds = (float)time.ElapsedGameTime.TotalSeconds;

                currentAnimation.Update(seconds);

                PopulateProperties();

                Vector2 offset;

                if (SpriteEffects == SpriteEffects.FlipHorizontally)
                    offset = new Vector2(currentAnimation.Animation.Offset.X, currentAnimation.Animation.Offset.Y);
                else
                    offset = new Vector2(-currentAnimation.Animation.Offset.X, currentAnimation.Animation.Offset.Y);

                // The origin is rebuilt from the animation in PopulateProperties on every frame,
                // so the offset never builds up. Example: offset (12,20) unflipped adds (-12,20);
                // flipped adds (12,20).
                Origin += offset;
                this.Offset = Vector2.Zero;
                this.Scale = new Vector2(_chickenScale);
                base.Update(seconds);
            }
            else
            {
                // Only the death clip advances; the chicken's frame and origin are not refreshed.
                _deathClip.Update(time);
            }
        }

        public override void Draw(GameTime time)
        {
            if (!_isDrawingDeadAnimation)
            {
                Renderer.DrawGraphics(this, Position, (Color)CColor);
            }
            else
                _deathClip.Draw(time);
        }

        private void PopulateProperties()
        {
            CurrentTexture = currentAnimation.CurrentTexture;
            SourceRect = currentAnimation.CurrentSourceRect;
            this.Origin = currentAnimation.Animation.Origin;
        }

        /// <summary>
        /// Only the current state receives the speed, so switching animation does not carry it
        /// over.
        /// </summary>
        public void SetPixelsPerSeconds(float pps)
        {
            currentAnimation.SetHorizontalSpeed(pps);
        }

        internal void OnActivate()
        {
            // AnimationId is assigned without Reset, so the restored animation continues from
            // whatever frame that state was on. The Rotation and SpriteEffects setters raise their
            // events when the values differ.
            var stored = this.GetTombstoned<ChickenGraphicsModel>(_ownerName, true);
            this.AnimationId = stored.AnimationId;
            this.Rotation = stored.Rotation;
            this.SpriteEffects = stored.SpriteEffects;
            this._isDrawingDeadAnimation = stored.IsDrawingDeadAnimation;
        }

        internal void OnDeactivate()
        {
            var toStore = new ChickenGraphicsModel()
            {
                AnimationId = AnimationId,
                Rotation = Rotation,
                SpriteEffects = SpriteEffects,
                IsDrawingDeadAnimation = _isDrawingDeadAnimation
            };
            // Data is keyed by owner name, so two graphics sharing a name overwrite each other's
            // saved state.
            this.StoreGameplayData<ChickenGraphicsModel>(_ownerName, toStore);
            
        }

        public bool GoingRight
        {
            set
            {
                // Write-only: true flips the sprite horizontally and false uses no effects.
                SpriteEffects = value ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            }
        }

        #region ChickenScale
        public float ChickenScale
        {
            get
            {
                return _chickenScale / InitialChickenScale;
            }
            set
            {
                // Example: setting 2 stores 1.0 and the getter returns 2. Setting the current
                // value returns early without an event.
                float newScale = value * InitialChickenScale;
                if (_chickenScale == newScale)
                    return;
                float oldScale = _chickenScale;

                _chickenScale = newScale;

                OnScaleChanged(oldScale, value);
            }
        }

        private void OnScaleChanged(float oldScale, float newScale)
        {
            if (ScaleChanged != null)
                ScaleChanged(oldScale, newScale);
        }
        #endregion
    }

    /// <summary>
    /// Holds exactly the state that OnDeactivate saves and OnActivate restores.
    /// </summary>
    public class ChickenGraphicsModel
    {
        public int AnimationId;
        public float Rotation;
        public SpriteEffects SpriteEffects;
        public bool IsDrawingDeadAnimation;
    }
}
