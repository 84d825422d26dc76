using Jalnonor.Games.Common;
using Box2D.XNA;
using Jalnonor.Games.Common.Physics;

namespace Chicken.Effects.Physics
{
    enum ImmaterialState
    {
        Material = 0,Immaterial
    }
}
