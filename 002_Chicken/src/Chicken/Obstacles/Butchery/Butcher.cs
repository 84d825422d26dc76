/*
 * A butcher that keeps throwing a shuriken in the direction it faces. A small state machine cycles
 * between Idle and Throwing. After an idle time of one to two seconds the throwing animation
 * starts, its frame event launches a one-second straight flight from a fixed offset, and the end
 * of the animation returns the butcher to Idle. The shuriken body carries two sensor circles:
 * contact with the small one calls KillChicken, and the large one kills the butcher once its
 * ShurikenData is marked as deflected. Killing the butcher awards score, raises a static event,
 * queues every body for removal and switches to the non-looping dying animation.
 */
using System;
using System.Linq;
using Box2D.XNA;
using Chicken.Achievements;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Butchery
{
    public class Butcher : InLevelObstacle
    {
        public delegate void ButcherHandler();
        /// <summary>
        /// Static, and raised from KillButcher for every butcher, including when KillButcher is
        /// reached through ApplyDeflectionShield.
        /// </summary>
        public static event ButcherHandler ButcherKilledByDeflectionShield;

        public Vector2 ShurikenPosition
        {
            get { return _shuriBody.Position; }
        }

        public bool HasShurikenInTheAir
        {
            // Becomes false when a flight finishes or the butcher dies, and true again at the next
            // throw.
            get { return _drawShuriken; }
        }

        private const int ScoreForButcher = 100;

        private StaticSprite _shuriken;
        private Transition2D _transition;
        /// <summary>
        /// Flight time given to each new Transition2D; CreateAnimation sets it to one second.
        /// </summary>
        private TimeSpan _duration;
        private Body _shuriBody;
        private Body _butcherBody;
        private Fixture _shuriChickenHitter;
        private Fixture _shuriButcherHitter;

        private bool _drawShuriken;
        /// <summary>
        /// Guards the throw frame event so only one shuriken is launched per Throwing state. It is
        /// reset on entering Throwing.
        /// </summary>
        private bool _thrownShuriken;

        private EButcherState _state;
        private AnimatedSprite _animIdle;
        private AnimatedSprite _animThrowing;
        private AnimatedSprite _animDying;
        private AnimatedSprite _animSprite;
        /// <summary>
        /// Chosen once per butcher and reused for every idle period.
        /// </summary>
        private float _idleSeconds;
        private TimeSpan _idleTimeOut;

        private GameComponents _components = GameComponents.Instance;

        public override void Init()
        {
            CreateAnimation(FirstAresWorldPosition, FirstAresRotation);
            CreateObstacleBodies();
        }

        private void CreateAnimation(Vector2 worldPos, float rotation)
        {
            // NextDouble returns a value in [0, 1), so this lies from 1 up to but not including 2.
            // For example, 0.25 gives 1.25 seconds of idle between throws.
            _idleSeconds = (float) new Random().NextDouble() + 1;

            _drawShuriken = true;

            AnimationSettings throwSettings = new AnimationSettings(7, 1, 7, 12f, 0f, Vector2.Zero, Factory.SpriteSheet.GetRectangle("Butcher"));
            AnimationSettings idleSettings = new AnimationSettings(4, 3, 12, 12f, 0f, Vector2.Zero, Factory.SpriteSheet.GetRectangle("ButcherIdle"));
            AnimationSettings dyingSettings = new AnimationSettings(3, 1, 3, 12f, 0f, Vector2.Zero, Factory.SpriteSheet.GetRectangle("ButcherDying"));
            
            _animThrowing = CreateAnimatedSprite(throwSettings, worldPos, rotation);
            // The frame event is what triggers the launch in Update, which ties the shuriken to
            // the throwing pose.
            _animThrowing.CurrentAnimation.Animation.SetFrameEvent(5, EAnimationEventName.ShurikenHasBeenThrownEvent);
            // When the throw animation ends, the butcher goes back to Idle and the idle timer
            // restarts.
            _animThrowing.AnimationEnded += ThrowingAnimation_Ended;
            
            _animIdle = CreateAnimatedSprite(idleSettings, worldPos, rotation);
            
            _animDying = CreateAnimatedSprite(dyingSettings, worldPos, rotation);
            _animDying.Loopable = false;

            _duration = TimeSpan.FromSeconds(1);
            // The sprite must exist before the transition is created, because
            // CreateShurikenTransition resets the sprite's rotation.
            CreateShurikenSprite();
            CreateShurikenTransition();

            // The listener reports contacts from the whole world, so the handler filters for this
            // butcher. RemoveAndDestroy unsubscribes it.
            _components.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;

            // Sets _animSprite, which Update and DrawBehind use without a null check.
            UpdateState(EButcherState.Idle);
        }

        public override void RemoveAndDestroy()
        {
            _components.GameplayScreen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;
            // Between flights the shuriken body is out of Bodies, so it is put back before
            // base.RemoveAndDestroy deals with the obstacle's bodies.
            if (_shuriBody != null && !Bodies.Contains(_shuriBody))
            {
                Bodies.Add(_shuriBody);
            }
            base.RemoveAndDestroy();
        }

        public void CreateObstacleBodies()
        {
            _butcherBody = GetStaticSensorBodyForAres(FirstAres);
            // Added first, so Bodies[0] stays the butcher body while the shuriken body is removed
            // and appended around it. The contact handler relies on this.
            Bodies.Add(_butcherBody);
            BodyDef shuriDef = new BodyDef
                                   {
                                       type = BodyType.Dynamic
                                   };

            _shuriBody = GameComponents.Instance.GameplayScreen.World.CreateBody(shuriDef);

            // Small circle for hitting the chicken. The enum set by ShurikenCircleFixture is
            // replaced by a string tag on the next line.
            FixtureDef chickenHitter = ShurikenCircleFixture(0.2f, ShurikenFixtureType.ChickenHitter);
            chickenHitter.userData = "ShuriChickenHitter";

            // Large circle whose ShurikenData replaces the enum userData. IsButcherHitter only
            // recognises it while Deflected is true.
            FixtureDef butcherHitter = ShurikenCircleFixture(1.5f, ShurikenFixtureType.ButcherHitter);

            //deflect shield hack: this will change to 'true' from the deflect shield class.
            butcherHitter.userData = new ShurikenData();

            _shuriChickenHitter = _shuriBody.CreateFixture(chickenHitter);
            _shuriButcherHitter = _shuriBody.CreateFixture(butcherHitter);
            // Lets contact code get back to this Butcher from the shuriken body.
            _shuriBody.SetUserData(this);
            Bodies.Add(_shuriBody);
        }

        /// <summary>
        /// Both circles are sensors, so the shuriken reports overlaps without any physical
        /// response.
        /// </summary>
        private static FixtureDef ShurikenCircleFixture(float radius, ShurikenFixtureType type)
        {
            CircleShape circle = new CircleShape { _radius = radius };
            
            FixtureDef circleDefault = new FixtureDef
                                           {
                                               shape = circle,
                                               isSensor = true,
                                               userData = type
                                           };

            return circleDefault;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            // After death, no contact kills the chicken any more.
            if (_state != EButcherState.Dead)
            {
                if (c.InvolvesFixture(_shuriChickenHitter))
                {
                    // A shuriken hit puts the butcher back into Idle, which restarts the idle
                    // timer before KillChicken runs.
                    UpdateState(EButcherState.Idle);
                    KillChicken();
                }
                // Touching the butcher body itself also kills the chicken.
                if (c.InvolvesBody(_butcherBody))
                {
                    KillChicken();
                }
            }
        }

        public override void DrawBehind(GameTime time)
        {
            _animSprite.Draw(time);
            if (_drawShuriken)
            {
                Renderer.DrawGraphics(_shuriken, _shuriBody.Position.WorldToVisual());
            }
            base.DrawBehind(time);
        }

        public override void Update(GameTime time)
        {
            float elapsedSeconds = (float) time.ElapsedGameTime.TotalSeconds;
            if (_state == EButcherState.Idle) 
            {
                // Subtracts the elapsed time. For example, with 1.25 s of idle at about 0.0167 s
                // per update, Throwing starts after roughly 75 updates.
                _idleTimeOut -= time.ElapsedGameTime;
                if (_idleTimeOut.TotalSeconds < 0)
                {
                    UpdateState(EButcherState.Throwing);
                }
            }
            // The transition runs in every state, including Dead, where _shuriBody is null; that
            // is why the body is null-checked below.
            _transition.Update(time);
            if (!_transition.IsFinished)
            {
                if (_shuriBody != null)
                {
                    _shuriken.Position = _transition.Value;
                    // The body is placed directly on the visual path converted to world
                    // coordinates, so its flight is not driven by forces.
                    _shuriBody.Position = _transition.Value.VisualToWorld();
                    // Spins 0.5 radians per update, not scaled by elapsed time.
                    _shuriken.Rotation += 0.5f;
                }
            }
            else
            {
                // Once the flight ends this hides the shuriken and takes its body out of Bodies.
                // It runs on every update after that.
                RemoveShurikenFromBodies();
            }
            _animSprite.Update(elapsedSeconds);
            AnimationState anim = _animSprite.CurrentAnimation;
            if (anim.IsEventFrame)
            {
                // Only the throwing animation has a frame event set, so only it launches
                // shurikens.
                if (_animSprite.CurrentAnimation.FrameEventName == EAnimationEventName.ShurikenHasBeenThrownEvent)
                {
                    if (!_thrownShuriken)
                    {
                        // Starts a fresh flight and moves the body to the flight's start before
                        // any contacts can happen there.
                        CreateShurikenTransition();
                        AddShurkienToBodies();
                        _thrownShuriken = true;
                    }
                }
            }
        }

        private void ThrowingAnimation_Ended(AnimatedSprite source)
        {
            UpdateState(EButcherState.Idle);
        }

        private void ContactListener_BeginContactEvent(Contact c)
        {
            if (Bodies.Count > 0)
            {
                // Bodies[0] is the butcher body. After death Bodies is empty, and the check above
                // stops any further kills.
                Body actuallyButcher = Bodies[0];
                if (c.InvolvesBody(actuallyButcher))
                {
                    // Either fixture may be the shuriken's large circle; this is the only path by
                    // which a shuriken harms its own butcher.
                    if (IsButcherHitter(c.GetFixtureA()) || IsButcherHitter(c.GetFixtureB()))
                    {
                        KillButcher();
                    }
                }
            }
        }

        private void KillButcher()
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            
            Vector2 butcherVisualPosition = _butcherBody.Position.WorldToVisual();
            // The score position is taken relative to the camera. For example, a butcher at visual
            // (1000, 400) with the camera at (600, 0) gives (400, 400).
            Vector2 posToLevel = butcherVisualPosition - _components.GameplayScreen.Camera.Position.ToVector2();

            gameplayScreen.ScoreKeeper.GiveBonusScore(ScoreForButcher, posToLevel, false);

            if (ButcherKilledByDeflectionShield != null)
            {
                ButcherKilledByDeflectionShield();
            }

            // Besides queueing the bodies, this switches to Dead and sets _shuriBody to null, so
            // later contacts and updates leave the butcher alone.
            RemoveButcherBodies();
            AchievementsTracker.CheckBreaksStuff();

            // Offsets the puff by half the sprite size upward and toward the facing side. For
            // example, a size of (120, 100) gives (60, -50), or (-60, -50) when inverted.
            Vector2 delta = new Vector2(FirstAresIsInverse ? -_animSprite.Size.X/2 : _animSprite.Size.X/2, -_animSprite.Size.Y/2);
            gameplayScreen.AnimationsRenderer.AddActiveClip("death", butcherVisualPosition + delta, false, Factory.SpriteSheet,
                                "puf_simple_frame01", false);
        }

        private bool IsButcherHitter(Fixture f)
        {
            object data = f.GetUserData();
            // The chicken hitter carries a string, so only the large circle can pass, and only
            // after it has been deflected.
            return (data is ShurikenData && ((ShurikenData)data).Deflected);
        }

        private void UpdateState(EButcherState state)
        {
            _state = state;
            switch (_state)
            {
                case EButcherState.Idle:
                    _animSprite = _animIdle;
                    _idleTimeOut = TimeSpan.FromSeconds(_idleSeconds);
                    break;
                case EButcherState.Throwing:
                    _animSprite = _animThrowing;
                    // Restarting plays the throw from its first frame, so its frame event can fire
                    // again.
                    _animSprite.RestartAnimation();
                    _thrownShuriken = false;
                    break;
                case EButcherState.Dead:
                    _animSprite = _animDying;
                    break;
                default:
                    _animSprite = _animIdle;
                    break;
            }
        }

        private void AddShurkienToBodies()
        {
            _drawShuriken = true;
            if (!Bodies.Contains(_shuriBody))
            {
                Bodies.Add(_shuriBody);
            }
            // The transition's start is in visual space, so it is converted before the body is
            // placed.
            _shuriBody.Position = _transition.StartPos.VisualToWorld();
        }

        private void RemoveShurikenFromBodies()
        {
            _drawShuriken = false;
            if (_shuriBody != null && Bodies.Contains(_shuriBody))
            {
                Bodies.Remove(_shuriBody);
            }
        }

        private AnimatedSprite CreateAnimatedSprite(AnimationSettings animSet, Vector2 worldPos, float rotation)
        {
            // The texture is looked up by the obstacle's Name and shared by all three animations.
            Texture2D tex = Factory.SpriteSheet.GetTexture(Name.ToString());
            AnimatedSprite returned = new AnimatedSprite();
            if (FirstAresIsInverse)
            {
                returned.SpriteEffects = SpriteEffects.FlipHorizontally;
            }

            Animation anim = new Animation(tex, animSet);
            AnimationState animState = new AnimationState(anim);
            returned.LoadContent(animState);

            Vector2 vOrigin = FirstAresVisualOrigin;
            if (FirstAresIsInverse)
            {
                // Mirrors the origin inside the frame when flipped. For example, a frame 100 wide
                // with origin X 30 gives 70.
                vOrigin.X = anim.FrameSize.X - vOrigin.X;    
            }
            returned.Origin = vOrigin;
            returned.Position = worldPos.WorldToVisual();
            returned.Rotation = rotation;

            returned.CurrentAnimation.Reset(0);
            // The reset and the zero-time update prepare the first frame, so the sprite can be
            // drawn before its first regular update.
            returned.Update(0);
            return returned;
        }

        private void RemoveButcherBodies()
        {
            _drawShuriken = false;
            if (_shuriBody != null && !Bodies.Contains(_shuriBody))
            {
                Bodies.Add(_shuriBody);
            }
            foreach (Body b in Bodies)
            {
                if (b != null)
                {
                    // Bodies are queued on the gameplay screen rather than destroyed here.
                    // KillButcher can run inside a BeginContact callback, and Box2D does not allow
                    // destroying bodies there.
                    _components.GameplayScreen.BodiesToBeRemoved.Add(b);
                }
            }
            // An empty list makes the contact handler skip this butcher from now on.
            Bodies.Clear();
            _shuriBody = null;
            UpdateState(EButcherState.Dead);
        }

        private void CreateShurikenTransition()
        {

            // Each throw starts undeflected. The null check covers the first call from
            // CreateAnimation, which runs before the fixtures exist.
            if (_shuriButcherHitter != null)
            {
                ((ShurikenData)_shuriButcherHitter.GetUserData()).Deflected = false;
            }

            Vector2 start = FirstAresWorldPosition.WorldToVisual() 
                + (FirstAresIsInverse ? new Vector2(-80, -50) : new Vector2(80, -50));

            // For example, a butcher at visual (1000, 400) facing right gives start (1080, 350)
            // and finish (1450, 350); facing left, the flight goes from (920, 350) to (550, 350).
            Vector2 finish = !FirstAresIsInverse ? new Vector2(start.X + 370, start.Y) : new Vector2(start.X - 370, start.Y);
            _transition = new Transition2D(start, finish, _duration);
            _shuriken.Rotation = 0;
        }

        private void CreateShurikenSprite()
        {
            _shuriken = GameComponents.Instance.GameplayScreen.GameplaySpriteSheet.GetSprite("Shuriken");
            if(FirstAresIsInverse)
            {
                _shuriken.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            // The rotation pivot follows the flip: 25 from the left edge, or 25 from the right
            // edge when inverted.
            _shuriken.Origin = new Vector2(FirstAresIsInverse ? _shuriken.Size.X - 25 : 25, 30);
        }

        /// <summary>
        /// Kills the butcher
        /// </summary>
        /// <remarks>
        /// The deflection shield calls this
        /// </remarks>
        public void ApplyDeflectionShield()
        {
            KillButcher();
        }
    }

    /// <summary>
    /// A mutable object shared by reference through the large fixture's userData, so code holding
    /// the fixture can set Deflected and this class reads it at contact time.
    /// </summary>
    internal class ShurikenData
    {
        /// <summary>
        /// Set to false at every throw. When true, a contact with the butcher body kills the
        /// butcher.
        /// </summary>
        public bool Deflected;
    }
}
