/*
 * Runs a ghost clone beside the chicken for ten seconds that serves as a spare life. A clone built
 * from the chicken's graphics follows the ghost box tracker and fades in and out. The first
 * attempted death freezes the chicken at its death spot behind a puff animation until the clone's
 * state index is maxed, then restores the saved position and velocity. After that the chicken
 * blinks for one second, still unable to die, and the effect removes itself.
 */
using System;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Physics
{
    class CloneEffect : EffectWithPersistentId
    {
        /// <summary>
        /// Half-period of the blink toggle, which gives about 16 toggles over the one-second final
        /// phase.
        /// </summary>
        private static readonly TimeSpan SwitchingBlinkTime = TimeSpan.FromSeconds(0.06);
        /// <summary>
        /// Length of the final blinking phase before the effect removes itself.
        /// </summary>
        private static readonly TimeSpan IndestructoidTime = TimeSpan.FromSeconds(1);

        private bool _isBlinkOn = true;
        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.Clone; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        private CloneEffectState _state;

        private Clone _clone;
        private Vector2 _chickenVelocityAtDeath;
        private Vector2 _chickenPositionAtDeath;

        private TimeSpan _remainingBlinkTime;
        private TimeSpan _remainingIndestructoidTime;


        private AnimatedClip _deathClip;
        private Transition1D _alphaTransition;

        /// <summary>
        /// Within one start the state only moves forward: Normal, then Switching on the first
        /// attempted death, then FinalIndestructoidSeconds once the clone is maxed.
        /// </summary>
        private enum CloneEffectState
        {
            Normal,
            Switching,
            FinalIndestructoidSeconds
        }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            AnimationClip clip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\death");
            _deathClip = new AnimatedClip();

            _deathClip.LoadContent(sheet, clip, "puf_simple_frame01", 0.83f);
        }

        public override void StartEffect()
        {
            base.StartEffect();

            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            ResetAllState(gps);

            gps.EnteredNewUnmetChunk += EnteredNewUnmetChunk;
            gps.TestSubject.AddMurderInterceptor(TestSubject_AttemptedChickenMurder, 0);
        }

        /// <summary>
        /// Called on every start, so each start builds a fresh Clone and restarts the 0.6-second
        /// alpha fade-in.
        /// </summary>
        private void ResetAllState(GameplayScreen gps)
        {
            _state = CloneEffectState.Normal;
            _clone = new Clone(gps.TestSubject.ChickenGraphics.Clone("cloneEffect"), gps.GhostBox.Tracker);
            _remainingBlinkTime = SwitchingBlinkTime;
            _remainingIndestructoidTime = IndestructoidTime;
            _isBlinkOn = true;
            MustNotRemove = false;
            _alphaTransition = new Transition1D(0, 1, TimeSpan.FromSeconds(0.6));
        }

        public override void EndEffect()
        {
            base.EndEffect();
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            gps.EnteredNewUnmetChunk -= EnteredNewUnmetChunk;
            gps.TestSubject.RemoveMurderInterceptor(TestSubject_AttemptedChickenMurder);
            GameComponents.Instance.GameplayScreen.TestSubject.DrawChickenGraphicsStack.Remove(Id);
        }

        public override void CancelEffect()
        {
            base.CancelEffect();
            MustNotRemove = false;
        }

        /// <summary>
        /// Subscribed in StartEffect and unsubscribed in EndEffect; it reinitializes the clone's
        /// data each time a new unmet level chunk is entered.
        /// </summary>
        private void EnteredNewUnmetChunk(Environment.LevelChunk oldChunk, Environment.LevelChunk newChunk)
        {
            _clone.ReinitializeData();
        }

        /// <summary>
        /// Every attempted death is cancelled while the effect is active, including during the
        /// later phases, and StopPropagation is left unset. Only in Normal does it save the body's
        /// velocity and position, stop the tracker, push a false graphics entry, play the death
        /// sound, place the puff clip and block removal until switching ends.
        /// </summary>
        private void TestSubject_AttemptedChickenMurder(object sender, AttemptedChickenMurderEventArgs e)
        {
            e.ChickenMustNotDie = true;

            if (_state == CloneEffectState.Normal)
            {
                GameplayScreen gps = GameComponents.Instance.GameplayScreen;
                gps.GhostBox.Tracker.Tracking = false;
                TestSubject ts = gps.TestSubject;
                _chickenVelocityAtDeath = ts.Snowman.Body.GetLinearVelocity();
                _chickenPositionAtDeath = ts.Position;
                ts.DrawChickenGraphicsStack.Add(Id, false);
                GameComponents.Instance.Audio.States.PlaySound(StateSounds.Death, false, false);
                _deathClip.Position = ts.Position.WorldToVisual();
                _state = CloneEffectState.Switching;
                MustNotRemove = true;
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            _clone.Update(time);
            UpdateAlphaTransition(time);
            UpdateState(time);
            UpdateBlinking(time);
        }

        private void UpdateState(GameTime time)
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            TestSubject ts = gps.TestSubject;

            if (_state == CloneEffectState.Switching)
            {
                // While the clone is not maxed, the chicken is pinned to its death spot each frame
                // and the puff plays. Once maxed, the position and saved velocity are restored,
                // the graphics entry turns true, removal is allowed and tracking resumes.
                if (_clone.StateIndexIsMaxed)
                {
                    ts.Position = _chickenPositionAtDeath;
                    ts.Snowman.Body.SetLinearVelocity(_chickenVelocityAtDeath);
                    ts.DrawChickenGraphicsStack.Replace(Id, true);
                    MustNotRemove = false;
                    gps.GhostBox.Tracker.Tracking = true;
                    _state = CloneEffectState.FinalIndestructoidSeconds;
                }
                else
                {
                    _deathClip.Update(time);
                    ts.Position = _chickenPositionAtDeath;
                }
            }
            else if (_state == CloneEffectState.FinalIndestructoidSeconds)
            {
                _remainingIndestructoidTime -= time.ElapsedGameTime;
                // The countdown ends on the first frame the remaining time goes negative, and the
                // effect then asks the manager to remove it.
                if (_remainingIndestructoidTime.Ticks < 0)
                {
                    gps.CollectibleEffectManager.RemoveEffect(this);
                }
            }
        }

        /// <summary>
        /// Blinking runs only after a death. During Switching it gates drawing of the clone, and in
        /// the final phase it writes the toggle into the chicken's graphics entry.
        /// </summary>
        private void UpdateBlinking(GameTime time)
        {
            if (_state == CloneEffectState.Normal)
                return;

            _remainingBlinkTime -= time.ElapsedGameTime;

            if (_remainingBlinkTime.Ticks < 0)
            {
                _remainingBlinkTime = SwitchingBlinkTime;
                _isBlinkOn = !_isBlinkOn;
            }

            if (_state == CloneEffectState.FinalIndestructoidSeconds)
            {
                GameComponents.Instance.GameplayScreen.TestSubject.DrawChickenGraphicsStack.Replace(Id, _isBlinkOn);
            }
        }

        private void UpdateAlphaTransition(GameTime time)
        {
            _alphaTransition.Update(time);

            // Once the remaining time drops below the 0.6-second fade length, the transition is
            // reversed to fade the clone out. The EndValue > StartValue check lets only an upward
            // transition reverse, so it does not flip back on every frame.
            if (RemainingTime < _alphaTransition.TotalTime && _alphaTransition.EndValue > _alphaTransition.StartValue)
                _alphaTransition.Reverse();

            // The fade applies only in Normal; after a death the clone is fully opaque.
            _clone.ChickenGraphics.Alpha = _state == CloneEffectState.Normal ? _alphaTransition.Value : 1;
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            if (_state == CloneEffectState.Switching)
                _deathClip.Draw(time);
        }

        public override void DrawBehindChicken(GameTime time)
        {
            base.DrawBehindChicken(time);

            // The clone is drawn throughout Normal and on alternate blink halves while switching;
            // in the final phase it is not drawn.
            if ((_state == CloneEffectState.Switching && _isBlinkOn) || _state == CloneEffectState.Normal)
                _clone.Draw(time);
        }
    }
}
