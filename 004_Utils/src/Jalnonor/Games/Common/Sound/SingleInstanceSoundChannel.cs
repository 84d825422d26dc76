/*
 * Plays the sound effects of one channel with at most one sound audible at a time. Each loaded id
 * owns a single SoundEffectInstance, and starting any sound stops the one that was current.
 * LoadSounds replaces the whole set, while Pause and Resume act on the current sound and remember
 * whether it was playing. A muted, unknown or failed request returns a released placeholder whose
 * methods do nothing. Clear disposes the instances and marks their wrappers released, so handles
 * that callers still hold stop having any effect.
 */
using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Jalnonor.Games.Common.Sound
{
    public class SingleInstanceSoundChannel<T> : ISoundChannel<T>
    {
        private class ActiveInstance : IActiveInstance
        {
            /// <summary>
            /// A shared placeholder, created already released, that is returned instead of null so
            /// callers can always call its methods.
            /// </summary>
            public static ActiveInstance Empty;

            public SoundEffectInstance Instance;            
            public AudioEmitter Emitter;
            public SoundState PreviousState;

            /// <summary>
            /// Once this is true, every IActiveInstance method returns without touching Instance.
            /// </summary>
            public bool released = false;

            static ActiveInstance()
            {
                Empty = new ActiveInstance();
                Empty.released = true;
            }

            private ActiveInstance()
            {                
            }

            internal ActiveInstance(SoundEffectInstance instance, bool useEmitter = false)
            {
                released = false;
                Instance = instance;
                Emitter = null;

                // No emitter exists unless one is asked for, and SetPosition then has nothing to
                // update.
                if (useEmitter)
                {
                    Emitter = new AudioEmitter();
                }
            }

            #region IActiveInstance Members

            public void SetProperties(float volume, float pitch, float pan)
            {
                if (released)
                {
                    return;
                }

                Instance.Volume = volume;
                Instance.Pitch = pitch;
                Instance.Pan = pan;
            }

            public void SetProperties(float volume, float pitch)
            {
                if (released)
                {
                    return;
                }

                Instance.Volume = volume;
                Instance.Pitch = pitch;
            }

            public void SetProperties(float volume)
            {
                if (released)
                {
                    return;
                }

                Instance.Volume = volume;
            }

            public void SetPosition(Vector3 position, Vector3 velocity)
            {
                if (released)
                {
                    return;
                }

                if (Emitter != null)
                {
                    Emitter.Position = position;
                    Emitter.Velocity = velocity;
                }
            }

            public void Stop()
            {
                if (released)
                {
                    return;
                }

                Instance.Stop();
            }

            public void Pause()
            {
                if (released)
                {
                    return;
                }

                Instance.Pause();
            }

            public void Resume()
            {
                if (released)
                {
                    return;
                }

                Instance.Play();
            }

            #endregion
        }

        private AudioListener _listener;
        private Dictionary<T, ActiveInstance> instances;
        private ActiveInstance currentInstance;

        private string channelName;
        private bool isPause;

        public AudioListener Listener
        {
            get
            {
                return _listener;
            }
            set
            {
                _listener = value;
            }
        }

        public SingleInstanceSoundChannel(IEqualityComparer<T> comparer, string channelName)
        {
            Listener = new AudioListener();            
            instances = new Dictionary<T, ActiveInstance>();
            this.channelName = channelName;
        }

        public void LoadSounds(ContentManager contentManager, T[] soundsList)
        {
            Clear();
            
            foreach (var soundType in soundsList)
            {
                // The content path is Sounds\<channel>\<id>, built from the id's ToString; a
                // duplicate id in soundsList makes Dictionary.Add throw.
                SoundEffect value = contentManager.Load<SoundEffect>("Sounds\\" + channelName + "\\" + soundType);
                SoundEffectInstance newInstance = value.CreateInstance();
                // Ids whose text ends in Loop are looped for as long as they are loaded, because
                // nothing else in this class changes IsLooped.
                if (soundType.ToString().EndsWith("Loop"))
                {
                    newInstance.IsLooped = true;
                }

                instances.Add(soundType, new ActiveInstance(newInstance));
            }
        }

        public IActiveInstance PlaySound(T soundId, bool loop = false, bool startPaused = false)
        {
            if (SoundEngine.IsMute)
            {
                return ActiveInstance.Empty;
            }

            try
            {
                // The previous sound is stopped before the new one starts, so replaying the
                // current id restarts it from the beginning.
                if (currentInstance != null)
                {
                    currentInstance.Stop();
                }

                if (instances.ContainsKey(soundId))
                {
                    ActiveInstance sourceInstance = instances[soundId];

                    sourceInstance.Instance.Play();
                    currentInstance = sourceInstance;

                    // While the channel is paused, the new sound is paused right after Play so it
                    // stays silent.
                    if (isPause)
                    {
                        currentInstance.Pause();
                    }

                    return sourceInstance;
                }

                // An id that was never loaded gets the placeholder, and any exception from
                // stopping or playing is swallowed and answered the same way.
                return ActiveInstance.Empty;
            }
            catch (Exception)
            {
            }

            return ActiveInstance.Empty;
        }


        public void Clear()
        {
            // Each instance is stopped and disposed before the dictionary is emptied; isPause is
            // reset so the next PlaySound is not paused.
            foreach (var activeInstance in instances.Values)
            {
                activeInstance.Instance.Stop();
                activeInstance.Instance.Dispose();
                activeInstance.released = true;
            }
            currentInstance = null;
            instances.Clear();
            isPause = false;
        }


        /// <summary>
        /// Left empty because instances live until Clear, so there is nothing to reclaim each
        /// frame.
        /// </summary>
        public void Update(float elapsedSeconds)
        {
        }

        public void Stop()
        {
            if (currentInstance != null)
            {
                currentInstance.Stop();
            }
        }

        public void Pause()
        {
            // Repeated calls are ignored, which keeps the state captured by the first pause.
            if (isPause)
            {
                return;
            }

            isPause = true;
            if (currentInstance != null)
            {
                // The state is captured before pausing so that Resume restarts the sound only if
                // it was actually playing.
                currentInstance.PreviousState = currentInstance.Instance.State;
                currentInstance.Pause();
            }
        }

        public void Resume()
        {
            if (!isPause)
            {
                return;
            }
            isPause = false;

            if ((currentInstance != null) && (currentInstance.PreviousState == SoundState.Playing))
            {
                currentInstance.Resume();
            }
        }
    }
}
