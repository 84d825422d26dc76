/*
 * Gives each start of a collectible effect a fresh ValueItemId, which subclasses use as a key for
 * state they register and later remove.
 */
using Chicken.Collectibles;
using Chicken.Effects.Physics;
using Chicken.Extensions;
using Chicken.Player;
using Microsoft.Xna.Framework;

namespace Chicken.Effects
{
    public abstract class EffectWithPersistentId : CollectibleEffect
    {
        protected ValueItemId Id;

        public override void StartEffect()
        {
            base.StartEffect();
            Id = ValueItemId.NewId();
        }
    }
}
