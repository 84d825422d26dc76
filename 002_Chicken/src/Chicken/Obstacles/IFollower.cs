/*
 * Component that follows a settable target, toggled by start and stop calls, and lists the
 * positions of its moving and static parts.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles
{
    interface IFollower : IComponent
    {
        void StartFollowing();
        void StopFollowing();
        FollowerTarget Target { get; set; }
        List<Vector2> MovingPartsPositions { get; }
        List<Vector2> StaticPartsPositions { get; }
    }
}
