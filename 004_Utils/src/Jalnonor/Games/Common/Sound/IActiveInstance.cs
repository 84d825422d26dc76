/*
 * Declares control of one playing sound: volume, pitch and pan overloads, 3D position and
 * velocity, and stop, pause and resume.
 */
#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

#endregion

namespace Jalnonor.Games.Common.Sound
{
    public interface IActiveInstance
    {
        void SetProperties(float volume, float pitch, float pan);
        void SetProperties(float volume, float pitch);
        void SetProperties(float volume);
        void SetPosition(Vector3 position, Vector3 velocity);

        void Stop();
        void Pause();
        void Resume();
    }
}
