/*
 * Full-screen tint that fades the "SickScreen" texture from 0 to 1 over one and a half seconds;
 * PoisonOverlay uses the same texture with a slower curve.
 */
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.SpecialEffects
{
    class SickScreen : TintedScreen
    {
        public SickScreen()
            : base(new Transition1D(0, 1, TimeSpan.FromSeconds(1.5)))
        {
            
        }

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.SickScreen; }
        }

        public override string TextureName
        {
            get
            {
                return "SickScreen";
            }
        }
    }
}
