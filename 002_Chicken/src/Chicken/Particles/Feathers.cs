/*
 * Emits feather particles at a target's position while the test subject falls. Feathers drift
 * under a tenth of world gravity, spin, shrink and fade. The ParticleSystem base drives this class
 * each frame: it calls UpdateParticle on every live feather, then asks Condition whether to add
 * one more from GetNewParticle.
 */
using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common;
using Chicken.Extensions;
using Chicken.Player;

namespace Chicken.Particles
{
    class Feathers :ParticleSystem
    {
        const float MaxBudget = 100;
        const float PlayerMaxSpeed = 35;

        private IHavePosition _target;
        private Vector2 _gravity;
        private GameComponents _components = GameComponents.Instance;

        public Feathers(StaticSprite feather, IHavePosition target)
            :base(feather)
        {
            _target = target;
            // Centering the origin makes feathers rotate and scale about their middle.
            feather.Origin = feather.UnscaledSize/2;
            // Read once at construction, so GameplayScreen and its World must already exist, and
            // later gravity changes are not picked up.
            _gravity = _components.GameplayScreen.World.Gravity / 10;
        }

        protected override Particle UpdateParticle(Particle par, TimeSpan elapsed)
        {
            par.LifeTime = par.LifeTime - elapsed;
            par.Velocity = par.Velocity +  _gravity * (float)elapsed.TotalSeconds;
            // Velocity is integrated with elapsed seconds, but position adds the whole velocity on
            // each update, so displacement is per frame rather than per second.
            par.Position = par.Position + par.Velocity;
            par.Rotation += 0.05f;
            // These decays are per update and not scaled by time. After 30 updates the scale is
            // 0.4 and the color has been multiplied by 0.975^30 ≈ 0.47.
            par.Scale -= new Vector2(0.02f);
            par.Color *= 0.975f;
            return par;
        }

        protected override Particle GetNewParticle()
        {
            Particle p = new Particle()
            {
                Position = _target.Position.WorldToVisual() + new Vector2(RandomHelper.NextInt(-10, 10), 0),
                Rotation = RandomHelper.NextFloat(MathHelper.Pi),
                LifeTime = TimeSpan.FromSeconds(0.65),
                Scale = Vector2.One,
                Velocity = new Vector2(RandomHelper.NextInt(-3, 3), -RandomHelper.NextInt(3, 5)),
                Alpha = 1f,
                Color = Color.White
            };
            return p;
        }

        protected override bool Condition(int count)
        {
            // The budget follows the test subject's body, not _target.
            TestSubject snowman = _components.GameplayScreen.TestSubject;
            if (snowman.IsDead)
                return false;
            float currentVelocity = snowman.Snowman.Body.GetLinearVelocity().Y;

            // MathHelper.Lerp does not clamp. At a Y velocity of 17.5 the budget is 50; at 0 a
            // feather spawns only when none are alive; a negative velocity allows none; above 35
            // the budget exceeds 100.
            return count <= MathHelper.Lerp(0, MaxBudget, currentVelocity / PlayerMaxSpeed);
        }
    }

    class FeatherConstants
    {
        public const int MaxX = 3;
        public const int MinY = 3;
        public const int MaxY = 5;
    }
}
