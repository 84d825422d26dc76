/*
 * Full-screen tint that drives the "SickScreen" texture with a curve instead of a linear fade, so
 * the poison creeps in gradually.
 */
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.SpecialEffects
{
    class PoisonOverlay : TintedScreen
    {
        public PoisonOverlay()
            : base(CreateTransition())
        {

        }

        static ITransition1D<float> CreateTransition()
        {
            // The keys go from 0 to 0.2 in the first half second, then spread the remaining 0.8
            // over the next 14.5 seconds, reaching full strength at 15.
            CurveTransition transition = new CurveTransition(15f, new CurveKey[]
            {
                new CurveKey(0f,0f),
                new CurveKey(.5f,.2f),
                new CurveKey(15,1.0f)
            });
            return transition;
        }

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.PoisonOverlay; }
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
