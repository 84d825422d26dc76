/*
 * Event data that carries the collectible effect an event concerns.
 */
using System;

namespace Chicken.Effects
{
    public class EffectArgs : EventArgs
    {
        public CollectibleEffect Effect;
    }
}
