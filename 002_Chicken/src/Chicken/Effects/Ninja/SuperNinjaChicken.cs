/*
 * Makes the chicken indestructible for five seconds and destroys destructible obstacles it hits,
 * with a slash clip stuck to it. StartEffect registers this effect's Id as an indestructibility
 * entry and subscribes to the static obstacle-hit event. EndEffect removes that entry, the clip
 * and the subscription. Update fades the clip over the final moments.
 */
using System.Collections.Generic;
using Chicken.Extensions;

namespace Chicken.Effects.Ninja
{
    class SuperNinjaChickenEffect : EffectWithPersistentId
    {
        GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.SuperNinjaChicken; }
        }

        public override System.TimeSpan Duration
        {
            get { return System.TimeSpan.FromSeconds(5); }
        }

        private Motions.ClipRenderer _clip;

        protected override Sounds.GameplaySounds? LoopingBackgroundSound
        {
            get { return Sounds.GameplaySounds.SperjaLoop; }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            Player.TestSubject chicken = _components.GameplayScreen.TestSubject;
            // Keyed by this run's Id, so EndEffect removes only its own entry.
            chicken.IsIndestructible.Add(Id, true);
            // The event is static, so the handler stays attached until EndEffect detaches it.
            Obstacles.InLevelObstacle.ObstacleHit += DestructibleObstacle_ObstacleHit;

            var gs = GameComponents.Instance.GameplayScreen;

            _clip = gs.AnimationsRenderer.AddActiveClip("OCEC/super_ninja_chicken", Microsoft.Xna.Framework.Vector2.Zero, true, SpriteSheet, "slash4_frame01");
            gs.AnimationsHelper.StickToSubject(_clip, new Microsoft.Xna.Framework.Vector2(-5.0f), Name.ToString());
        }

        private void DestructibleObstacle_ObstacleHit(object sender, Obstacles.InLevelObstacle.ObstacleHitEventArgs e)
        {
            Obstacles.DestructibleObstacle destructibleObstacle = e.InLevelObstacle as Obstacles.DestructibleObstacle;
            if (destructibleObstacle != null)
            {
                Obstacles.Ninja.Pirate pirate = destructibleObstacle as Obstacles.Ninja.Pirate;
                if (pirate != null)
                {
                    // A contact with a pirate's bottle sensor is left alone; any other contact
                    // with a destructible obstacle, pirate included, is passed to
                    // TryDestroyByImpact.
                    if (e.Contact.InvolvesBody(pirate.BottleSensor)) return;
                }

                destructibleObstacle.TryDestroyByImpact(Obstacles.EDestructionCause.SuperNinjaChicken, e.Contact);
            }

        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            // Opacity is the remaining seconds clamped to the range 0 to 0.9. It stays at 0.9
            // until 0.9 seconds remain, then falls linearly, for example to 0.45 with 0.45 seconds
            // left.
            var opacity = Microsoft.Xna.Framework.MathHelper.Clamp((float)RemainingTime.TotalSeconds, 0, 0.9f);
            _clip.UpdateColor(opacity);
        }

        public override void EndEffect()
        {
            base.EndEffect();
            Player.TestSubject chicken = _components.GameplayScreen.TestSubject;
            chicken.IsIndestructible.Remove(Id);

            var gs = GameComponents.Instance.GameplayScreen;


            gs.AnimationsRenderer.RemoveClip(_clip);
            _clip = null;
            
            Obstacles.InLevelObstacle.ObstacleHit -= DestructibleObstacle_ObstacleHit;
        }
    }
}
