/*
 * Electric cannon that fires a beam projectile each time its clip reaches its peak. Its power
 * state lives in an ElectricityState created after base initialisation. While power is off, Update
 * updates only the inherited projectile and skips the base update.
 */
using Chicken.Motions;
using Chicken.Obstacles.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Physics
{
    class QuantumBeamGun : ProjectileThrower, IElectricityBased
    {
        ElectricityState _electricityState;
        public override void Init()
        {
            base.Init();
            _electricityState = new ElectricityState(this);
        }

        protected override RenderElement2D Projectile
        {
            get
            {
                // Each read builds a new animated beam sprite, restarted and updated by zero time
                // before it is returned.
                AnimatedSprite sprProj = new AnimatedSprite();
                AnimationSettings settings = new AnimationSettings(5, 1, 5, 12f, 0f, Vector2.Zero, Factory.SpriteSheet.GetRectangle("QuantumBeam"), 0);
                Animation anim = new Animation(Factory.SpriteSheet.GetTexture("QuantumBeam"), settings);
                AnimationState state = new AnimationState(anim);
                sprProj.LoadContent(state);
                sprProj.RestartAnimation();
                sprProj.Update(0f);
                return sprProj;
            }
        }

        protected override RenderElement2D GetRenderElement()
        {
            AnimatedClip clip = SetupAsAnimatedClip(@"Motions\OCEC\particle_cannon", "cannon", 1.86f, null, null, true);
            // The cannon is flipped when not inverse, the opposite of the projectile sprite, which
            // is flipped when inverse.
            clip.SpriteEffects = FirstAresIsInverse ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            clip.PeakReached += new AnimatedClip.PeakEventHandler(clip_PeakReached);
            return clip;
        }

        void clip_PeakReached()
        {
            TryFireBomb();
        }

        public bool IsElectricityOn
        {
            get
            {
                return _electricityState.IsElectricityOn;
            }
            set
            {
                _electricityState.IsElectricityOn = value;

                // Turning power off rewinds the clip. This runs even when the state ignores the
                // change because power is permanently off.
                if (!value)
                {
                    (FirstBgRenderElement as AnimatedClip).ResetTimer();
                }
            }
        }

        public override void Update(GameTime time)
        {
            if (_electricityState.IsElectricityOn)
            {
                base.Update(time);
            }
            else
            {
                projectile.Update(time);
            }
        }

        public Vector2 WireConnectionPoint
        {
            get { return _electricityState.WireConnectionPoint; }
        }

        public void DisableElectricityPermanently()
        {
            _electricityState.DisableElectricityPermanently();
        }
    }
}
