/*
 * Full-screen tint effect that fades the "BlackScreen" texture in from 0 to 1 over two seconds,
 * using the TintedScreen base for timing and drawing.
 */
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.SpecialEffects
{
    class BlackScreen : TintedScreen
    {
        public BlackScreen()
            : base(new Transition1D(0, 1, TimeSpan.FromSeconds(2)))
        {
        }

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.BlackScreen; }
        }

        public override string TextureName
        {
            get
            {
                return "BlackScreen";
            }
        }
    }
}
