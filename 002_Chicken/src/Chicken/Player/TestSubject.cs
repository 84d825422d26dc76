using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Sounds;
using Chicken.States;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Player
{
    /// <summary>
    /// The chicken: its body in the physics world (the snowman), its graphics, the state it is in
    /// (falling, accelerating, hanging on a wall...), its lives, and everything that decides whether
    /// an attempt to kill it succeeds.
    /// </summary>
    public class TestSubject : IFallieLikeThing
    {
        /// <summary>
        /// Passed to ChickenGraphics when it is created, in the constructor.
        /// </summary>
        private const string GraphicsOwnerName = "TestSubject";
        private const int DefaultNumberOfLives = 3;

        // Body and legs of the snowman, in world units
        private static readonly float BodyRadius = 15.ToWorld();
        private static readonly float LegsRadius = 10.ToWorld();

        // Where the chicken is when it comes into the world
        private static readonly Vector2 StartPosition = new Vector2(240, 30).VisualToWorld();

        /// <summary>
        /// Pairs a handler with its priority so that the list of interceptors can be kept sorted.
        /// </summary>
        private class MurderInterceptor
        {
            public EventHandler<AttemptedChickenMurderEventArgs> Handler;
            public int Priority;
        }

        /// <summary>
        /// One stack per state type; EnterState enters the state on top of the stack. Only the five
        /// types filled in the constructor have an entry, so entering any other type, e.g. Dead,
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<EStateType, ValueStack<ValueItemId, State>> _states = new Dictionary<EStateType, ValueStack<ValueItemId, State>>();
        private readonly List<MurderInterceptor> _murderInterceptors = new List<MurderInterceptor>();

        private EStateType _stateType;
        private bool _isStateLocked;
        private Vector2 _lastVelocity;

        public TestSubject()
        {
            Snowman = new Snowman(BodyRadius, LegsRadius);
            ChickenGraphics = new ChickenGraphics(GraphicsOwnerName);

            _states[EStateType.NeutralFalling] = new ValueStack<ValueItemId, State>(new Chicken.States.InAir.NeutralFalling());
            _states[EStateType.Accelerating] = new ValueStack<ValueItemId, State>(new Chicken.States.InAir.Accelerating());
            _states[EStateType.Decelerating] = new ValueStack<ValueItemId, State>(new Chicken.States.InAir.Decelerating());
            _states[EStateType.Hanging] = new ValueStack<ValueItemId, State>(new Chicken.States.NearWall.Hanging());
            _states[EStateType.Sliding] = new ValueStack<ValueItemId, State>(new Chicken.States.NearWall.Sliding());

            // These three combine their entries with OR over a false default, so a single true
            // entry is enough. The draw stack uses AND over a true default, so a single false
            // entry hides the chicken.
            IsImmaterial = new ValueStack<ValueItemId, bool>(false, (x, y) => x || y);
            IsIndestructible = new ValueStack<ValueItemId, bool>(false, (x, y) => x || y);
            IsOnFire = new ValueStack<ValueItemId, bool>(false, (x, y) => x || y);
            DrawChickenGraphicsStack = new ValueStack<ValueItemId, bool>(true, (x, y) => x && y);

            // Lives are set only here; Reset keeps them.
            NumberOfLives = InitialLives;
        }

        #region Body and graphics

        public Snowman Snowman { get; private set; }

        public ChickenGraphics ChickenGraphics { get; private set; }

        /// <summary>
        /// Position of the snowman's body, in world units.
        /// </summary>
        public Vector2 Position
        {
            get { return Snowman.Body.Position; }
            set { Snowman.Body.Position = value; }
        }

        /// <summary>
        /// Change of the body's velocity per second, measured over the last update, in pixels per second squared.
        /// </summary>
        public Vector2 LinearAcceleration { get; private set; }

        /// <summary>
        /// Whether the chicken last moved to the right (its graphics are then flipped).
        /// </summary>
        public bool GoingRight { get; private set; }

        public float Scale
        {
            get { return Snowman.Scale; }
            set
            {
                float oldScale = Snowman.Scale;
                // Exact float comparison: setting the same scale again does nothing and raises no
                // event.
                if (oldScale == value) { return; }

                Snowman.Scale = value;
                ChickenGraphics.ChickenScale = value;

                if (ScaleChanged != null)
                {
                    // Handlers get the old scale first, then the new one.
                    ScaleChanged(oldScale, value);
                }
            }
        }

        public event Action<float, float> ScaleChanged;

        public int AnimationId
        {
            get { return ChickenGraphics.AnimationId; }
            set { ChickenGraphics.AnimationId = value; }
        }

        public SpriteEffects SpriteEffects
        {
            get { return ChickenGraphics.SpriteEffects; }
            set { ChickenGraphics.SpriteEffects = value; }
        }

        public float ChickenGraphicsRotation
        {
            get { return ChickenGraphics.Rotation; }
            set { ChickenGraphics.Rotation = value; }
        }

        /// <summary>
        /// The chicken's graphics are drawn while every entry says true (blinking, ice cubes and bunkers hide them).
        /// </summary>
        public ValueStack<ValueItemId, bool> DrawChickenGraphicsStack { get; private set; }

        #endregion

        #region Value stacks

        /// <summary>
        /// True while any entry says so: nothing can kill the chicken, it passes through murderers.
        /// </summary>
        public ValueStack<ValueItemId, bool> IsImmaterial { get; set; }

        /// <summary>
        /// True while any entry says so: nothing can kill the chicken.
        /// </summary>
        public ValueStack<ValueItemId, bool> IsIndestructible { get; private set; }

        /// <summary>
        /// True while any entry says so.
        /// </summary>
        public ValueStack<ValueItemId, bool> IsOnFire { get; private set; }

        /// <summary>
        /// While set, the chicken moves by the real game time, not by the slowed down one.
        /// </summary>
        public bool IgnoreSlowDownFactor { get; set; }

        #endregion

        #region States

        public State State { get; private set; }

        public EStateType StateType
        {
            get { return _stateType; }
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// The state the chicken is in when it enters NeutralFalling: the last one added wins
        /// (effects add theirs, e.g. WetAccelerating, PillowLanding).
        /// </summary>
        public ValueStack<ValueItemId, State> NeutralFalling
        {
            get { return _states[EStateType.NeutralFalling]; }
        }

        /// <summary>
        /// The state the chicken is in when it enters Accelerating: the last one added wins
        /// (effects add theirs, e.g. Frozen, Bunkered).
        /// </summary>
        public ValueStack<ValueItemId, State> Accelerating
        {
            get { return _states[EStateType.Accelerating]; }
        }

        /// <summary>
        /// Makes the chicken enter the state that stands for the given type.
        /// </summary>
        /// <param name="stateType">Type of the state to enter.</param>
        /// <param name="lockState">Keep the chicken in the new state: only entering a state with ignoreLock may leave it.
        /// The lock changes only when the chicken enters the state.</param>
        /// <param name="ignoreLock">Enter the state even if the current one is locked.</param>
        /// <param name="reenterSameState">Leave and enter the state again even if the chicken is in it already.</param>
        /// <returns>Whether the chicken changed its state.</returns>
        public bool EnterState(EStateType stateType, bool lockState = false, bool ignoreLock = false, bool reenterSameState = false)
        {
            // A dead chicken enters no state until Reset clears IsDead.
            if (IsDead)
            {
                return false;
            }

            if (_isStateLocked && !ignoreLock)
            {
                return false;
            }

            // The top of the stack, so a state pushed by an effect is entered instead of the plain
            // one.
            State newState = _states[stateType].Value;
            // Compared by reference. Entering a type whose top is already the current State does
            // nothing unless reenterSameState is set.
            if (newState == State && !reenterSameState)
            {
                return false;
            }

            // Replaced on every successful entry. A forced entry with ignoreLock and no lockState
            // therefore unlocks the chicken.
            _isStateLocked = lockState;

            State oldState = State;
            EStateType oldStateType = _stateType;

            if (oldState != null)
            {
                // The old state leaves while State still points to it, and it is told which state
                // comes next.
                oldState.OnLeaveState(newState);
            }

            State = newState;
            _stateType = stateType;

            // State and _stateType already point to the new state here, so code run from
            // OnEnterState sees it as current.
            newState.OnEnterState(oldState);

            if (StateChanged != null)
            {
                // The arguments carry the old type but not the old state object.
                StateChanged(this, new StateChangedEventArgs(oldStateType, newState, stateType));
            }

            return true;
        }

        /// <summary>
        /// Delayed collectibles are only used by a living chicken that hasn't reached the pillows.
        /// </summary>
        public bool CanActivateDelayedCollectibles()
        {
            return !IsDead && !(State is Chicken.States.Special.PillowLanding);
        }

        #endregion

        #region Lives and death

        public int InitialLives
        {
            get { return DefaultNumberOfLives; }
        }

        public int NumberOfLives { get; set; }

        public bool IsDead { get; private set; }

        /// <summary>
        /// Name of what killed the chicken last.
        /// </summary>
        public string Murderer { get; private set; }

        /// <summary>
        /// Set when the death animation has run, until the chicken is reset.
        /// </summary>
        public bool FinishedRunningDeathAnimation { get; private set; }

        /// <summary>
        /// Raised instead of killing the chicken when something tries to kill it while it is immaterial:
        /// the name of the murderer and the murderer.
        /// </summary>
        public event Action<string, object> ImmaterialMurder;

        /// <summary>
        /// Adds a handler asked each time something tries to kill the chicken. Interceptors are asked by ascending
        /// priority, the one added last first among equal priorities; without a priority, after all others.
        /// </summary>
        public void AddMurderInterceptor(EventHandler<AttemptedChickenMurderEventArgs> interceptor, int priority = int.MaxValue)
        {
            int index = 0;
            // Inserts before the first interceptor whose priority is not lower. For example, with
            // priorities [1, 5, 5], a new 5 goes at index 1, ahead of the existing 5s.
            while (index < _murderInterceptors.Count && _murderInterceptors[index].Priority < priority)
            {
                index++;
            }

            _murderInterceptors.Insert(index, new MurderInterceptor { Handler = interceptor, Priority = priority });
        }

        public void RemoveMurderInterceptor(EventHandler<AttemptedChickenMurderEventArgs> interceptor)
        {
            // Removes only the first registration, so a handler added twice stays registered once.
            int index = _murderInterceptors.FindIndex(mi => mi.Handler == interceptor);
            if (index >= 0)
            {
                _murderInterceptors.RemoveAt(index);
            }
        }

        public bool HasMurderInterceptor(EventHandler<AttemptedChickenMurderEventArgs> interceptor)
        {
            return _murderInterceptors.Any(mi => mi.Handler == interceptor);
        }

        /// <summary>
        /// Something tries to kill the chicken. It survives while immaterial or indestructible,
        /// or when a murder interceptor says it must not die.
        /// </summary>
        /// <param name="murderer">Name of the murderer (an obstacle's or an effect's name).</param>
        /// <param name="murderingObject">The murderer itself, if any.</param>
        public void KillChicken(string murderer, object murderingObject = null)
        {
            if (IsDead)
            {
                return;
            }

            // Checked before indestructibility, so ImmaterialMurder is raised even when both are
            // set.
            if (IsImmaterial)
            {
                if (ImmaterialMurder != null)
                {
                    ImmaterialMurder(murderer, murderingObject);
                }
                return;
            }

            if (IsIndestructible)
            {
                return;
            }

            var args = new AttemptedChickenMurderEventArgs(murderingObject);
            // Iterates over a copy so that interceptors may add or remove interceptors, themselves
            // included, while they run.
            foreach (var interceptor in _murderInterceptors.ToArray())
            {
                interceptor.Handler(this, args);

                // Lower-priority interceptors are skipped. A ChickenMustNotDie already set by an
                // earlier one still applies.
                if (args.StopPropagation)
                {
                    break;
                }
            }

            // All interceptors share one args object, so any of them can spare the chicken.
            if (args.ChickenMustNotDie)
            {
                return;
            }

            Die(murderer);
        }

        private void Die(string murderer)
        {
            GameComponents components = GameComponents.Instance;

            IsDead = true;
            Murderer = murderer;
            NumberOfLives--;
            // The current state is not left: OnLeaveState does not run and State keeps the last
            // state object. Only StateType reports Dead.
            _stateType = EStateType.Dead;

            // The body leaves the world before the next step; Reset gives the chicken a new one
            components.GameplayScreen.BodiesToBeRemoved.Add(Snowman.Body);

            // Fixed at the place of death, because Update stops moving the graphics while the
            // chicken is dead.
            ChickenGraphics.Position = Position.WorldToVisual();
            ChickenGraphics.PlayDeadAnimation();
            components.Audio.States.PlaySound(StateSounds.Death, false, false);
        }

        private void ChickenGraphics_DeathAnimationEnded()
        {
            // An animation ending after Reset must not mark the new life as finished.
            if (IsDead)
            {
                FinishedRunningDeathAnimation = true;
            }
        }

        #endregion

        #region Game loop

        public void LoadContent(ISpriteSheet sheet)
        {
            ChickenGraphics.InitAnimationSettings(sheet);
            // Removed in UnloadContent. Loading twice without unloading would subscribe twice.
            ChickenGraphics.DeathAnimationEnded += ChickenGraphics_DeathAnimationEnded;

            Snowman.LoadContent();
            Position = StartPosition;
            ChickenGraphics.Position = Position.WorldToVisual();

            EnterState(EStateType.NeutralFalling);
        }

        public void UnloadContent()
        {
            ChickenGraphics.DeathAnimationEnded -= ChickenGraphics_DeathAnimationEnded;

            // A dead chicken's body has left the world already
            if (!IsDead)
            {
                Snowman.Body.GetWorld().DestroyBody(Snowman.Body);
            }
        }

        /// <summary>
        /// Brings the chicken back to life after a death or the end of a level: a new body, no state
        /// overrides left, falling. Its lives, scale and murder interceptors stay.
        /// </summary>
        public void Reset()
        {
            IsDead = false;
            FinishedRunningDeathAnimation = false;
            Murderer = null;
            _isStateLocked = false;

            // Drops the state overrides pushed by effects.
            foreach (var stack in _states.Values)
            {
                stack.Clear();
            }

            // The old body was queued for removal in Die.
            Snowman.CreateSnowmanBody();
            Position = StartPosition;
            // Otherwise the first acceleration after the reset would be measured against the last
            // velocity of the old body.
            _lastVelocity = Vector2.Zero;
            LinearAcceleration = Vector2.Zero;

            // ignoreLock and reenterSameState force the entry, so OnEnterState runs even if
            // NeutralFalling is already the current State.
            EnterState(EStateType.NeutralFalling, false, true, true);
        }

        public void Update(GameTime time)
        {
            if (!IsDead)
            {
                // Fixtures first, then the state's logic, then motion is measured, and finally the
                // graphics follow the body.
                Snowman.UpdateFixtures();
                State.Update(time);
                UpdateMotion(time);

                ChickenGraphics.Position = Position.WorldToVisual();
            }

            // Still runs while dead, so the death animation plays and DeathAnimationEnded can
            // fire.
            ChickenGraphics.Update(time);
        }

        private void UpdateMotion(GameTime time)
        {
            Vector2 velocity = Snowman.Body.GetLinearVelocity();
            float seconds = (float)time.ElapsedGameTime.TotalSeconds;

            // A frame with no elapsed time keeps the previous acceleration instead of dividing by
            // zero.
            if (seconds > 0)
            {
                // For example, a velocity change of 0.5 world units/s over 1/60 s gives 30 world
                // units/s², which is then converted to visual units.
                LinearAcceleration = ((velocity - _lastVelocity) / seconds).WorldToVisual();
            }
            _lastVelocity = velocity;

            // With no horizontal movement the last facing is kept, so the chicken does not flip
            // when it stops.
            if (velocity.X != 0)
            {
                GoingRight = velocity.X > 0;
                ChickenGraphics.GoingRight = GoingRight;
            }
        }

        public void Draw(GameTime time)
        {
            // The death animation shows even when the chicken was hidden
            if (IsDead || DrawChickenGraphicsStack)
            {
                ChickenGraphics.Draw(time);
            }
        }

        #endregion
    }
}
