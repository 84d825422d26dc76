using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// The screen turns red while the burning chicken lives its last two seconds
    /// </summary>
    class BloodScreen : TintedScreen
    {
        /// <summary>
        /// A transition from 0 to 1 over two seconds drives the red tint.
        /// </summary>
        public BloodScreen()
            : base(new Transition1D(0, 1, TimeSpan.FromSeconds(2)))
        {
        }

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.BloodScreen; }
        }

        public override string TextureName
        {
            get
            {
                // The shared tint texture, coloured by TintColor.
                return "GenericTint";
            }
        }

        protected override Color TintColor
        {
            get
            {
                return Color.DarkRed;
            }
        }
    }
}
