/*
 * Reuses the sausage growth behaviour for ten seconds; its Shrimp name keeps
 * SausageEffect.EndEffect from counting sausage achievements.
 */
using System;
using Chicken.Effects.Butchery;

namespace Chicken.Effects.Aquarium
{
    class ShrimpEffect : SausageEffect
    {
        public override EEffect Name
        {
            get
            {
                return EEffect.Shrimp;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }
    }
}
