/*
 * Landing state at the level end. The chicken slides sideways by a fixed step on each update until
 * it is within one step of the pillows' target X. Entry raises linear damping and starts the
 * decelerate animation and its looping sound; leaving restores the default damping.
 */
using System;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.States.Special
{
    class PillowLanding : State
    {
        private float _horizontalPixels;
        private bool _reachedEnd;
        private Vector2 _playerTarget;
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Reads the step size and the target from the current level's end, so the state must be
        /// created while a level is loaded.
        /// </summary>
        public PillowLanding()
        {
            Pillows levelEnd = _components.GameplayScreen.EnvironmentLevel.LevelEnd;
            _horizontalPixels = levelEnd.HorizontalPixels;
            _playerTarget = levelEnd.PlayerTarget;
        }

        #region Implementation of State

        /// <summary>
        /// Updates the object's current state.
        /// </summary>
        /// <param name="time">A snapshot of the Game's timing values.</param>
        public override bool Update(GameTime time)
        {
            // Once the end is reached the flag stays set, so this instance does no further moving.
            if (!_reachedEnd)
                MovePlayerToCenter();

            return false;
        }

        private void MovePlayerToCenter()
        {
            // The step is given in visual pixels and converted to world units; it is applied once
            // per update and is not scaled by elapsed time.
            _components.GameplayScreen.TestSubject.Position += (new Vector2(_horizontalPixels, 0)).VisualToWorld();

            // Stops when the remaining visual distance is under one step: with a step of 4, a
            // target of 240 and a position of 230, the moves reach 234 and then 238, and 2 < 4
            // ends it.
            if (Math.Abs(_playerTarget.X - _components.GameplayScreen.TestSubject.Position.WorldToVisual().X) < Math.Abs(_horizontalPixels))
                _reachedEnd = true;
        }

        public override void OnEnterState(State prev)
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Replaces the default damping until OnLeaveState restores it.
            gameplayScreen.TestSubject.Snowman.Body.SetLinearDamping(1.01f);

            _components.GameplayScreen.TestSubject.ChickenGraphics.StartNormalAnimation(Player.EAnimationType.Decelerate);
            _components.Audio.States.PlaySound(Sounds.StateSounds.DeceleratingLoop, true, false);

            base.OnEnterState(prev);
        }

        public override void OnLeaveState(State next)
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;

            gameplayScreen.TestSubject.Snowman.Body.SetLinearDamping((float)gameplayScreen.GameplayParameters.DefaultLinearDamping);

            base.OnLeaveState(next);
        }



        #endregion
    }
}
