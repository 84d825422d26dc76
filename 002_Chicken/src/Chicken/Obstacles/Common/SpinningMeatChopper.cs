/*
 * Spins a destructible chopper blade that kills the chicken on contact. InitialPhase chooses both
 * the spin direction and the starting angle. Update turns the sprite at 0.75 rad/s and copies the
 * angle to the body, so collisions follow the drawing. An explosion occurs at the sprite's
 * position when the chopper is destroyed.
 */
using System.Collections.Generic;
using Box2D.XNA;
using Microsoft.Xna.Framework;



namespace Chicken.Obstacles.Common
{
    class SpinningMeatChopper : DestructibleObstacle
    {
        private const float RadiansPerSecond = 0.75f;

        public override void Init()
        {
            base.Init();
            // Phases above 0.5 spin the opposite way. The phase is then remapped to 0..1 within
            // each half.
            FirstAresIsInverse = InitialPhase > 0.5f;           
            SetupAsStaticSpriteIlo(null, null, false);
            if(FirstAresIsInverse)
            {
                InitialPhase -= 0.5f;
            }

            InitialPhase *= 2f;

            // For example, phase 0.75 becomes inverse, then 0.25, then 0.5, giving a rotation of
            // π. Phase 0.25 gives -π. This needs the body created by the setup call above.
            Bodies[0].Rotation = FirstBgRenderElement.Rotation = FirstAresIsInverse ? InitialPhase * MathHelper.TwoPi : -InitialPhase * MathHelper.TwoPi;

        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            float seconds = (float)time.ElapsedGameTime.TotalSeconds;
            float val = RadiansPerSecond * seconds;
            // At 0.75 rad/s a full turn takes about 8.4 seconds. The body takes the sprite's
            // angle, so the two cannot drift apart.
            Bodies[0].Rotation = FirstBgRenderElement.Rotation = FirstAresIsInverse ? FirstBgRenderElement.Rotation + val: FirstBgRenderElement.Rotation - val;

        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }


        /// <summary>
        /// A single explosion at the sprite's current position.
        /// </summary>
        public override System.Collections.Generic.List<Vector2> ExplosionsPositions
        {
            get
            {
                List<Vector2> resList = new List<Vector2>();
                resList.Add(FirstBgRenderElement.Position);
                return resList;
            }
        }
    }
}
