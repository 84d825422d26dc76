/*
 * A collectible factory with a fixed name and size that carries no effects and is never evil. The
 * one-argument constructor uses InLevelSize as the size. Subclasses such as the token factory
 * build on it and add their own pickup behaviour.
 */
using Chicken.Effects;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    class NoEffectCollectibleFactory : CollectibleFactory
    {
        private ECollectible _name;
        private Microsoft.Xna.Framework.Vector2 _desiredSize;

        public override ECollectible Name
        {
            get { return _name; }
        }

        public override Microsoft.Xna.Framework.Vector2 DesiredSize
        {
            get
            {
                return _desiredSize;
            }
        }

        public override EEffect[] Effects
        {
            get { return NoEffects; }
        }

        public NoEffectCollectibleFactory(ECollectible name) : this(name, InLevelSize)
        { }

        public NoEffectCollectibleFactory(ECollectible name, Vector2 desiredSize)
        {
            _name = name;
            _desiredSize = desiredSize;
        }

        public override bool IsEvil
        {
            get { return false; }
        }
    }
}
