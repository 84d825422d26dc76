/*
 * Base for the chicken's movement states, plus shared static helpers for wall hits and horizontal
 * steering. Update returns true when it has switched the chicken into another state.
 * HandleWallCollision checks the legs' contacts before the body's. ApplyHorizontalAirSpeed sets
 * the horizontal velocity so that the body closes part of the gap to the HUD-selected X on each
 * step.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.States
{
    public abstract class State
    {
        /// <summary>
        /// Fraction of the remaining horizontal gap kept after each step; 0.92 means the body
        /// covers 8% of it per update.
        /// </summary>
        public const float CLOSING_RATIO = 0.92f;

        public abstract bool Update(GameTime time);
        public virtual void OnEnterState(State prev) { }
        public virtual void OnLeaveState(State next) { }

        internal virtual void OnActivate(ValueItemId id) { }
        internal virtual void OnDeactivate(ValueItemId id) { }

        public virtual void AddScoreMultiplier() { }
        public virtual void RemoveScoreMultiplier() { }

        public static bool HandleWallCollision(GameTime time)
        {
            GameComponents gameComponents = GameComponents.Instance;
            Snowman snoman = gameComponents.GameplayScreen.TestSubject.Snowman;

            bool legsCollision = false;
            bool bodyCollision = false;
            //if legs hit a wall, enter sliding
            foreach (Contact contact in snoman.LegsContacts)
            {
                if (contact.IsChickenToWallContact(gameComponents) != null)
                {
                    legsCollision = true;
                    break;
                }
            }

            // Leg contact wins: sliding is entered without checking the body contacts.
            if (legsCollision)
            {
                return GameComponents.Instance.GameplayScreen.TestSubject.EnterState(EStateType.Sliding);
            }

            //if body hit a wall, enter hanging
            foreach (Contact contact in snoman.BodyContacts)
            {
                if (contact.IsChickenToWallContact(gameComponents) != null)
                {
                    bodyCollision = true;
                    break;
                }
            }

            // Body contact leads to hanging; the result is false if there was no contact or if
            // EnterState returned false.
            return bodyCollision && GameComponents.Instance.GameplayScreen.TestSubject.EnterState(EStateType.Hanging);
        }


        public static void ApplyHorizontalAirSpeed(GameTime time)
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            HUD.FallingHud fallingHud = gameplayScreen.FallingHud;
            TestSubject testSubject = gameplayScreen.TestSubject;
            Body body = testSubject.Snowman.Body;

            float targetPos = fallingHud.LevelPositionX;
            float curPos = body.Position.X;
            // Example: a target of 10 and a current position of 0 give 10 - 10 × 0.92 = 0.8, so
            // the step is 0.8.
            float newTargetPos = targetPos - (targetPos - curPos) * CLOSING_RATIO;

            float posChg = newTargetPos - curPos;
            Vector2 vel = body.GetLinearVelocity();
            float slowDown = (float)gameplayScreen.SlowDownFactor;
            // Unless the chicken ignores it, SlowDownFactor scales the elapsed time that serves as
            // divisor; with 1/60 s and a factor of 1, a step of 0.8 becomes a velocity of 48.
            float elapsedSecs = (float)(time.ElapsedGameTime.TotalSeconds * (testSubject.IgnoreSlowDownFactor ? 1 : slowDown));
            // Zero elapsed time, which includes a slow-down factor of 0, would divide by zero, so
            // the horizontal velocity is set to 0 instead.
            if (elapsedSecs != 0.0f)
            {
                vel.X = posChg / elapsedSecs;
            }
            else
            {
                vel.X = 0.0f;
            }

            // Only X is replaced; the vertical velocity read from the body is kept.
            gameplayScreen.TestSubject.Snowman.Body.SetLinearVelocity(vel);
        }

        /// <summary>
        /// Same sequence as the Update of WetAccelerating and NoDecelerating: a wall check first,
        /// then steering only when no state change happened.
        /// </summary>
        public static bool HandleWallTransitionsAndHorizontalMovement(GameTime time)
        {
            bool cancelSlidingState = HandleWallCollision(time);

            if (cancelSlidingState)
                return true;


            ApplyHorizontalAirSpeed(time);

            return false;
        }
    }
}
