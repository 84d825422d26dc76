/*
 * A floating obstacle whose single body bobs each frame and, when the chicken touches it, kills
 * the chicken, explodes and removes itself early. The contact effect is skipped while the
 * chicken's state is Bunkered. Subclasses change only the outcome of a hit by overriding
 * AffectChicken; the Bunkered check in OnHit stays shared.
 */
using Box2D.XNA;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Aquarium
{
    class Jellyfish : DestructibleObstacle, IChickenHitterFloater
    {
        static readonly float Velocity = 50f.ToWorld();
        bool _goingUp;

        public override void Init()
        {
            base.Init();
            FirstAresRotation = 0.0f;
            SetupAsAnimatedSpriteIlo(4, 4, 16, 12, Vector2.Zero, 0, FloaterMethods.ConfigBodyDef, FloaterMethods.ConfigFixtureDef);
            Bodies[0].SetUserData(this);
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);

            if (!(GameComponents.Instance.GameplayScreen.TestSubject.State is States.Special.Bunkered))
            {
                AffectChicken(c);
            }
        }

        protected virtual void AffectChicken(Contact c)
        {
            KillChicken();
            Explode();
            RemoveEarly();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // _goingUp is passed by reference, so the bobbing direction chosen inside the call is
            // kept in the field between frames; InitialPhase above 0.5 is passed as a separate
            // flag.
            FloaterMethods.MakeBodyFloat(FirstBgRenderElement, Velocity, 1.5f, InitialPhase > 0.5, ref _goingUp, Bodies[0]);
        }

        public override System.Collections.Generic.List<Microsoft.Xna.Framework.Vector2> ExplosionsPositions
        {
            get
            {
                return CentersOfSprites(BgRenderElements);
            }
        }
    }
}
