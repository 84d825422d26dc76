/*
 * Holds each laboratory's name, effect names and contrast colors, with Init and Cleanup hooks run
 * against the gameplay screen. The aquarium and ninja variants add their own contact filter part
 * in Init and remove that same stored instance in Cleanup, so the two calls come in pairs.
 * FloaterMethods moves floating bodies each update and prepares their body and fixture
 * definitions. The two filter parts decide which contacts involving IFloater bodies are allowed.
 */
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments
{
    public class LaboratoryRuntimeData
    {
        public LaboratoryRuntimeData(ELaboratoryName name, string[] effectNames, Color colorGood, Color colorEvil)
        {
            Name = name;
            EffectNames = effectNames;
            ContrastColorGood = colorGood;
            ContrastColorEvil = colorEvil;
        }

        #region Public Properties

        public ELaboratoryName Name { get; protected set; }

        public string[] EffectNames { get; set; }

        public Color ContrastColorGood { get; protected set; }

        public Color ContrastColorEvil { get; protected set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The base hooks do nothing; laboratories without special physics use them as is.
        /// </summary>
        public virtual void Init(GameplayScreen gps) { }
        public virtual void Cleanup(GameplayScreen gps) { }

        #endregion
    }

    public class AquariumLaboratoryContent : LaboratoryRuntimeData
    {
        private FloaterContactFilter _contactFilter;

        public AquariumLaboratoryContent(ELaboratoryName name, string[] effectNames, Color colorGood, Color colorEvil)
            :
            base(name, effectNames, colorGood, colorEvil)
        {
        }

        public override void Init(GameplayScreen gps)
        {
            _contactFilter = new FloaterContactFilter();
            gps.ContactFilter.AddFilterPart(_contactFilter);
            // Besides the filter, the aquarium starts the Bubbles special effect, reached through
            // the global GameplayScreen.
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.Bubbles);
        }

        public override void Cleanup(GameplayScreen gps)
        {
            base.Cleanup(gps);
            // Removes the instance stored by Init; a second Init before Cleanup would replace the
            // field.
            gps.ContactFilter.RemoveFilterPart(_contactFilter);
        }
    }

    public class NinjaLaboratoryContent : LaboratoryRuntimeData
    {
        private PandaContactFilter _contactFilter;

        public NinjaLaboratoryContent(ELaboratoryName name, string[] effectNames, Color colorGood, Color colorEvil)
            : base(name, effectNames, colorGood, colorEvil)
        {
        }

        public override void Init(GameplayScreen gps)
        {
            _contactFilter = new PandaContactFilter();
            gps.ContactFilter.AddFilterPart(_contactFilter);
        }

        public override void Cleanup(GameplayScreen gps)
        {
            base.Cleanup(gps);
            gps.ContactFilter.RemoveFilterPart(_contactFilter);
        }
    }

    public static class FloaterMethods
    {
        /// <summary>
        /// Runs one step of floating. While goingUp, a nearly stopped body (squared speed under
        /// 0.1) gets a sideways push of velX. An upward force of gravity times mass times
        /// forceMultiplier is applied, and the visual follows the body. A multiplier of 1 cancels
        /// gravity, and above 1 the body rises. Otherwise the body waits frozen at its visual
        /// position. Once that position is within 200 of the camera view, goingUp flips through the
        /// ref parameter and the float starts next call.
        /// </summary>
        public static void MakeBodyFloat(Jalnonor.Games.Common.Rendering.RenderElement2D re, float velX, float forceMultiplier, bool goingRight, ref bool goingUp, Body b)
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            float mass = b.GetMass();
            if (goingUp)
            {
                if (b.GetLinearVelocity().LengthSquared() < 0.1f)
                {
                    var dir = goingRight ? 1 : -1;
                    b.ApplyVelocity(new Vector2(velX, 0) * dir);
                }

                b.ApplyForceInOrigin(-gps.World.Gravity * mass * forceMultiplier);
                re.Position = b.Position.WorldToVisual();
            }
            else
            {
                if (re.Position.IsOnScreen(gps.Camera, 200))
                {
                    goingUp = true;
                    return;
                }
                // While waiting, velocity is zeroed and gravity cancelled, so the body stays put
                // at the visual's position.
                b.SetLinearVelocity(Vector2.Zero);
                b.ApplyForceInOrigin(-gps.World.Gravity * mass);
                b.Position = re.Position.VisualToWorld();
            }
        }

        public static BodyDef ConfigBodyDef(BodyDef bdef)
        {
            // Dynamic bodies respond to the forces and velocities MakeBodyFloat applies.
            bdef.type = BodyType.Dynamic;
            return bdef;
        }

        public static Obstacles.TaggedFixtureDef ConfigFixtureDef(Obstacles.TaggedFixtureDef tagged)
        {
            // The def is read out, changed and assigned back, so the changes end up in the
            // returned TaggedFixtureDef: a solid fixture with full-bounce restitution of 1.
            FixtureDef fdef = tagged.FixtureDef;
            fdef.isSensor = false;
            fdef.restitution = 1;
            tagged.FixtureDef = fdef;
            return tagged;
        }
    }

    internal class FloaterContactFilter : IContactFilterPart
    {
        public bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
        {
            object userDataA = fixtureA.GetBody().GetUserData();
            object userDataB = fixtureB.GetBody().GetUserData();

            // A floater never collides with a body that has no user data, while other such pairs
            // still collide.
            if (userDataA == null || userDataB == null)
            {
                if (userDataA is IFloater || userDataB is IFloater)
                {
                    return false;
                }
                return true; //Just so it should collide - safeguard
            }

            // Pairs with no floater on either side are left to collide normally.
            if (!(userDataA is IFloater || userDataB is IFloater))
            {
                return true;
            }
            var typeA = userDataA.GetType();
            var typeB = userDataB.GetType();

            // Checked both ways round because the fixture order in a contact is arbitrary.
            return IsGoodContact(userDataA, typeA, userDataB, typeB)
                   || IsGoodContact(userDataB, typeB, userDataA, typeA);
        }

        public bool IsGoodContact(object userDataA, System.Type typeA, object userDataB, System.Type typeB)
        {
            // && binds before ||, so the Snowman case stands on its own. A floater collides with
            // blocks or with floaters of the exact same runtime type; floaters of different
            // classes pass through each other.
            return userDataA is IFloater
                   && (typeA == typeB || userDataB is InLevelBlock)
                   || (userDataA is IChickenHitterFloater && userDataB is Player.Snowman);
        }
    }

    /// <summary>
    /// Same structure as the aquarium filter, but any two floaters collide whatever their types,
    /// and there is no Snowman case.
    /// </summary>
    internal class PandaContactFilter : IContactFilterPart
    {
        public bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
        {
            object userDataA = fixtureA.GetBody().GetUserData();
            object userDataB = fixtureB.GetBody().GetUserData();

            if (userDataA == null || userDataB == null)
            {
                if (userDataA is IFloater || userDataB is IFloater)
                {
                    return false;
                }
                return true; //Just so it should collide - safeguard
            }

            if (!(userDataA is IFloater || userDataB is IFloater))
            {
                return true;
            }
            return IsGoodContact(userDataA, userDataB) || IsGoodContact(userDataB, userDataA);
        }

        public bool IsGoodContact(object userDataA, object userDataB)
        {
            return (userDataA is IFloater && (userDataB is InLevelBlock || userDataB is IFloater));
        }
    }
}
