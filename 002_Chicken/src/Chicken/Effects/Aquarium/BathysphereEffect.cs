/*
 * Encases the chicken in a bathysphere by reusing the bunker effect's fixture loading, damage
 * counting and release logic, while supplying its own sprite state, origin, mass, explosion clip
 * and destruction cause. It awards bonus score on every detected spin, then lets the base raise
 * its event. After the base has loaded the fixtures, it lowers the friction on all of them.
 */
using Chicken.Effects.Military;
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Factories;
using Box2D.XNA;
using Chicken.Screens.Gameplay;
using Chicken.Obstacles;

namespace Chicken.Effects.Aquarium
{
    class BathysphereEffect : BunkerEffect
    {
        /// <summary>
        /// The override below returns only this array, so the bunker's own exclusions (Fire,
        /// InvertedControls, Water) do not apply to this effect.
        /// </summary>
        private EEffect[] _incompatibleEffects = new[] {EEffect.Anchor};

        private const int ScoreForSpin = 50;

        protected override string ExplosionClipName
        {
            get
            {
                return "batysphere_explosion";
            }
        }

        protected override string ExplosionClipTexName
        {
            get
            {
                return "batty_piece2";
            }
        }

        public override EEffect Name
        {
            get
            {
                return EEffect.Bathysphere;
            }
        }
        /// <summary>
        /// Resolves to "Bathysphere", which the base uses as the key for both the obstacle shape
        /// data and the sprite.
        /// </summary>
        protected override string StateName
        {
            get
            {
                return Name.ToString();
            }
        }

        /// <summary>
        /// The base uses this value as the fixture offset, as the sprite origin and as part of the
        /// fixture dictionary key.
        /// </summary>
        protected override Vector2 Origin
        {
            get
            {
                return new Vector2(60, 55);
            }
        }

        protected override EDestructionCause DestructionCause { get { return EDestructionCause.Bathysphere; } }

        public override EEffect[] IncompatibleEffects
        {
            get { return _incompatibleEffects; }
        }


        protected override void OnSpinDetected()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            screen.ScoreKeeper.GiveBonusScore(ScoreForSpin, false);
            
            base.OnSpinDetected();
        }

        /// <summary>
        /// Overriding this makes the base's RotationalInertia and Mass fields irrelevant for this
        /// effect.
        /// </summary>
        protected override MassData MassData { get { return new MassData {I = 100, mass = 50}; } }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            
            // This must run after base.LoadContent, because _fixtures is only filled there.
            SetFriction();
        }

        void SetFriction()
        {
            foreach (var fixtureDef in _fixtures)
            {
                foreach (var taggedFixtureDef in fixtureDef.Value)
                {
                    // Every tagged fixture under every origin key gets the same low friction.
                    taggedFixtureDef.FixtureDef.friction = 0.02f;
                }
            }
        }
    }
}
