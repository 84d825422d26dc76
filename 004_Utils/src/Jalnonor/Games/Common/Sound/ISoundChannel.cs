/*
 * Declares a sound channel keyed by sound ids of type T: it loads an array of sounds, plays one as
 * an IActiveInstance, updates each frame, and pauses, resumes, stops or clears the whole channel.
 */
#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

#endregion

namespace Jalnonor.Games.Common.Sound
{
    interface ISoundChannel<T>
    {
        AudioListener Listener { get; set; }

        void LoadSounds(ContentManager contentManager, T[] soundsList);

        IActiveInstance PlaySound(T soundId, bool loop = false, bool startPaused = false);

        void Update(float elapsedSeconds);

        void Pause();
        void Resume();
        void Stop();
        void Clear();
    }
}
