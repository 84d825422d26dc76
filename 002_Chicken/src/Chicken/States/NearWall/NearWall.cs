/*
 * Base for the states where the chicken touches a wall. Update falls back to NeutralFalling when
 * the snowman has no contacts and otherwise returns HandleWallCollision's result. Subclasses
 * combine three helpers: steering toward the touch, a sticky force against the wall, and
 * speed-based damping. The damping persists on the body, so subclasses restore it when they leave.
 */
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.HUD;
using Chicken.Environment;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Base;

namespace Chicken.States.NearWall
{
    public abstract class NearWall : State
    {
        public override bool Update(GameTime time)
        {
            if (FarAwayFromWall())
                return GameComponents.Instance.GameplayScreen.TestSubject.EnterState(EStateType.NeutralFalling);

            return HandleWallCollision(time);
        }

        /// <summary>
        /// Returns whether the chicken is not touching any wall.
        /// </summary>
        protected bool FarAwayFromWall()
        {
            // Despite the name, this only tests whether any contact exists, not a distance.
            TestSubject ts = GameComponents.Instance.GameplayScreen.TestSubject;
            return !ts.Snowman.IsAnyContact;
        }

        /// <summary>
        /// Applies horizontal speed if the touch is to the left/right of the chicken, with an error margin!
        /// </summary>
        protected void ApplyHorizontalMovement(GameTime time, float buffer)
        {
            GameplayScreen game = GameComponents.Instance.GameplayScreen;
            InLevelBlock lastWall = game.EnvironmentLevel.LastWallHit;

            // An inverted last wall flips the comparison, so steering works from the other side.
            bool invert = lastWall != null && lastWall.IsInverted;

            FallingHud hud = game.FallingHud;
            Vector2 ps = game.TestSubject.Snowman.Body.Position;
            // With buffer 1.5 and body X = 10, a normal wall needs touch X > 11.5 and an inverted
            // one needs touch X < 8.5. A touch inside the margin applies nothing.
            bool conditionToRight = invert ? 
                hud.LevelPositionX < ps.X - buffer :
                hud.LevelPositionX > ps.X + buffer;

            if (conditionToRight)
                ApplyHorizontalAirSpeed(time);
        }

        protected void ApplyStickyForce()
        {
            GameplayScreen gameplay = GameComponents.Instance.GameplayScreen;
            Snowman snowman = gameplay.TestSubject.Snowman;
            Body body = snowman.Body;

            // Adds up the world normals of all current contacts, so several touching walls combine
            // into one direction.
            Vector2 normal = Vector2.Zero;
            foreach (Contact contact in snowman.AllContacts())
            {
                WorldManifold man;
                contact.GetWorldManifold(out man);
                normal += man._normal;
            }

            // The force points opposite the summed normal, at StickyForceStrength, applied through
            // ApplyForceInOrigin.
            body.ApplyForceInOrigin(normal.Unit() * -(float)gameplay.GameplayParameters.StickyForceStrength);
        }

        /// <summary>
        /// Applies friction to the snowman when he's close to a wall.
        /// </summary>
        protected static void ApplyFriction()
        {
            GameplayScreen gameplay = GameComponents.Instance.GameplayScreen;
            Body body = gameplay.TestSubject.Snowman.Body;
            // Above HangingMinVelocity the hanging damping brakes the body; at or below it the
            // default damping returns.
            if (body.GetLinearVelocity().Length() > (float)gameplay.GameplayParameters.HangingMinVelocity)
            {
                body.SetLinearDamping((float)gameplay.GameplayParameters.HangingVelocityDamping);
            }
            else
            {
                body.SetLinearDamping((float)gameplay.GameplayParameters.DefaultLinearDamping);
            }
        }
    }
}
