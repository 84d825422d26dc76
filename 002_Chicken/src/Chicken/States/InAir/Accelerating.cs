/*
 * Airborne state in which the falling chicken speeds up. On entry it switches to the acceleration
 * animation, adds a score multiplier entry of 2 and starts a looping sound. On leaving, it removes
 * that entry again. Horizontal steering, wall handling and the switch to decelerating come from
 * the InAir base Update.
 */
using Chicken.Environment;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.Extensions;

namespace Chicken.States.InAir
{
    public class Accelerating : InAir
    {
        /// <summary>
        /// This fixed key lets RemoveScoreMultiplier take out exactly this state's entry from the
        /// multiplier collection.
        /// </summary>
        private const string MultiplierKey = "AcceleratingMultiplier";
        private const int MultiplierValue = 2;

        #region Overrides

        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            TransitionToAcceleratingAnimation(prev);

            AddScoreMultiplier();
            GameComponents.Instance.Audio.States.PlaySound(Sounds.StateSounds.AcceleratingLoop, true, false);
        }

        public override void OnLeaveState(State next)
        {
            base.OnLeaveState(next);

            RemoveScoreMultiplier();
        }

        public override void AddScoreMultiplier()
        {
            base.AddScoreMultiplier();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            // Experiments in this list get no multiplier entry from accelerating; every other
            // experiment gets the entry of 2 while the state lasts.
            EExperiment[] noMultiplierGoldMaker = { EExperiment.EatLotsOfCorn, EExperiment.CanChickenSurviveObstacles, EExperiment.CanChickenBePatient, EExperiment.InstantPowerups, EExperiment.UseExtraHelp, EExperiment.TrialTutorial1, EExperiment.TrialTutorial2 };

            if (!noMultiplierGoldMaker.Contains(gameplayScreen.Experiment.Name))
                gameplayScreen.ScoreKeeper.Multiplier.Add(MultiplierKey, MultiplierValue);
        }

        public override void RemoveScoreMultiplier()
        {
            base.RemoveScoreMultiplier();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            
            // Removal runs whether or not the entry was added.
            gameplayScreen.ScoreKeeper.Multiplier.Remove(MultiplierKey);
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Static so that other states, such as Frozen, can start the same animation.
        /// </summary>
        public static void TransitionToAcceleratingAnimation(State prev)
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            gameplayScreen.TestSubject.ChickenGraphics.StartNormalAnimation(EAnimationType.Acceleration);
        }

        #endregion
    }
}
