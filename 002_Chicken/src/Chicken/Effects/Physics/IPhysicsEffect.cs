/*
 * Two-value flag telling whether something is material or immaterial.
 */
using Jalnonor.Games.Common;
using Box2D.XNA;

namespace Chicken.Effects.Physics
{
    enum ImmaterialState
    {
        Material = 0,Immaterial
    }
}
