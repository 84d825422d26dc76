/*
 * Supplies 3D position, forward and up vectors, and velocity for positional audio.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Sounds
{
    public interface IAudioEmitter
    {
        Vector3 AudioEmitterPosition { get; }
        Vector3 AudioEmitterForward { get; }
        Vector3 AudioEmitterUp { get; }
        Vector3 AudioEmitterVelocity { get; }
    }
}
