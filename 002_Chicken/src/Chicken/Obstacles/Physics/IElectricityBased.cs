/*
 * Object whose electricity can be toggled, with a wire connection point and a permanent disable.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Physics
{
    interface IElectricityBased
    {
        bool IsElectricityOn { get; set; }
        Vector2 WireConnectionPoint { get; }

        void DisableElectricityPermanently();
    }
}
