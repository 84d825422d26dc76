/*
 * Cannon obstacle that fires a projectile whenever its animated clip reaches a peak, using the
 * ProjectileThrower machinery with the "Robot" sprite as the projectile. A projectile hit explodes
 * at the hit position. An impact on Bodies[0] removes that body, explodes and marks the cannon
 * destroyed. After that only the projectile keeps updating and drawing, so a shot already in
 * flight can finish. ExplosionsPositions lists the cannon's position while it stands and the
 * projectile's center while its body is in Bodies.
 */
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Obstacles.Common;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Box2D.XNA;

namespace Chicken.Obstacles.Military
{
    internal class CannonWithBombs : ProjectileThrower
    {
        private bool _cannonDestroyed;

        protected override Jalnonor.Games.Common.Rendering.RenderElement2D Projectile
        {
            get 
            { 
                return Factory.SpriteSheet.GetSprite("Robot"); 
            }
        }

        protected override RenderElement2D GetRenderElement()
        {
            AnimatedClip clip = SetupAsAnimatedClip(
                "Motions\\OCEC\\cannon", "cannon", 1.25f, null, null, false);
            // Each clip peak calls TryFireBomb, which re-arms the projectile and shoots it.
            clip.PeakReached += new AnimatedClip.PeakEventHandler(clip_PeakReached);
            // The flip is the opposite of the allocation flag: placements that are not inverse are
            // drawn flipped horizontally.
            clip.SpriteEffects = FirstAresIsInverse ? SpriteEffects.None : SpriteEffects.FlipHorizontally;

            return clip;
        }

        

        private void clip_PeakReached()
        {
            TryFireBomb();
        }

        protected override void ProjectileHitSomething(Microsoft.Xna.Framework.Vector2 pos)
        {
            ExplodeAt(pos);
        }

        public override bool TryDestroyByImpact(EDestructionCause cause, Contact contact)
        {
            // Bodies[0] counts as the cannon; a contact that does not touch it returns false and
            // nothing changes.
            if (contact.InvolvesBody(Bodies[0]))
            {
                // The body goes to the gameplay screen's BodiesToBeRemoved list and is taken out
                // of Bodies.
                GameComponents.Instance.GameplayScreen.BodiesToBeRemoved.Add(Bodies[0]);
                Bodies.RemoveAt(0);
                Explode();
                _cannonDestroyed = true;
                OnDestroy(cause);
                return true;
            }
            return false;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            // Once destroyed, the base update, including the idle timer and clip, is skipped.
            if (!_cannonDestroyed)
            {
                base.Update(time);
            }
            else
            {
                projectile.Update(time);
            }
        }

        public override void DrawBehind(Microsoft.Xna.Framework.GameTime time)
        {
            if (!_cannonDestroyed)
            {
                base.DrawBehind(time);
            }
            else
            {
                projectile.Draw(time);
            }
        }

        public override List<Microsoft.Xna.Framework.Vector2> ExplosionsPositions
        {
            get
            {
                var result = new List<Vector2>();

                if (!_cannonDestroyed)
                {
                    result.Add(FirstBgRenderElement.Position);
                }

                if (Bodies.Contains(projectile.Body))
                {
                    result.Add(projectile.Body.GetWorldCenter().WorldToVisual());
                }
                return result;
            }
        }
    }
}
