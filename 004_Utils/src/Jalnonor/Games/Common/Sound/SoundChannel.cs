/*
 * Plays several overlapping sound effects per channel, up to a cap obtained from
 * SoundEngine.GetChannelLimitations for the channel name. Each SoundEffect is loaded once per id,
 * and its SoundEffectInstances are recycled through a pool kept for that id. Every playing sound
 * is wrapped in an ActiveInstance taken from a second pool, and that wrapper is the handle
 * returned to callers. Update has to be called regularly: it returns stopped sounds to their
 * pools, which is the only thing besides Clear that frees room under the cap. Pause and Resume act
 * on all active sounds, and a muted engine, a full channel or a failure yields a released
 * placeholder.
 */
using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Jalnonor.Games.Common.Sound
{
    public class SoundChannel<T> : ISoundChannel<T>
    {
        private class ActiveInstance : IActiveInstance
        {
            public static ActiveInstance Empty;

            public T SoundId;
            public SoundEffectInstance Instance;            
            public AudioEmitter Emitter;
            public SoundState PreviousState;

            public bool released = false;

            static ActiveInstance()
            {
                Empty = new ActiveInstance();
                Empty.released = true;
            }

            private ActiveInstance()
            {                
            }

            internal ActiveInstance(T type, SoundEffectInstance instance, bool useEmitter = false)
            {
                released = false;
                SoundId = type;
                Instance = instance;
                Emitter = null;

                if (useEmitter)
                {
                    Emitter = new AudioEmitter();
                }
            }

            /// <summary>
            /// Reuses a pooled wrapper for a new sound; an existing emitter is kept, and a new one
            /// is created only if useEmitter is set and there is none.
            /// </summary>
            internal void Reset(T type, SoundEffectInstance instance, bool useEmitter = false)
            {
                released = false;
                SoundId = type;
                Instance = instance;

                if ((useEmitter) && (Emitter == null))
                {
                    Emitter = new AudioEmitter();
                }
            }

            /// <summary>
            /// Setting Instance to null makes the recycled wrapper inert for any caller still
            /// holding it, until Reset hands it out again, after which that old handle controls the
            /// new sound.
            /// </summary>
            internal void Release()
            {
                released = true;
                Instance = null;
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
                if (released || Instance == null)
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
                if (released || Instance == null)
                {
                    return;
                }

                Instance.Stop();
            }

            public void Pause()
            {
                if (released || Instance == null)
                {
                    return;
                }

                Instance.Pause();
            }

            public void Resume()
            {
                if (released || Instance == null)
                {
                    return;
                }

                Instance.Resume();
            }

            #endregion
        }

        private AudioListener _listener;
        private Dictionary<T, SoundEffect> soundEffects;
        private Dictionary<T, DynamicPool<SoundEffectInstance>> instancesPools;
        /// <summary>
        /// Holds the wrappers handed out and not yet reclaimed by Update or Clear; PlaySound
        /// compares its ActiveCount with maximumInstancesCount.
        /// </summary>
        private DynamicPool<ActiveInstance> activeInstances;

        private string channelName;

        private int maximumInstancesCount;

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

        public SoundChannel(IEqualityComparer<T> comparer, string channelName)
        {
            Listener = new AudioListener();
            // The cap comes from the engine for each channel name, and it also sizes the wrapper
            // pool.
            maximumInstancesCount = SoundEngine.GetChannelLimitations(channelName);
            activeInstances = new DynamicPool<ActiveInstance>(maximumInstancesCount);
            this.channelName = channelName;
            soundEffects = new Dictionary<T, SoundEffect>(comparer);
            instancesPools = new Dictionary<T, DynamicPool<SoundEffectInstance>>();
        }

        public void LoadSounds(ContentManager contentManager, T[] soundsList)
        {
            Clear();
            
            foreach (var soundType in soundsList)
            {
                SoundEffect value = contentManager.Load<SoundEffect>("Sounds\\" + channelName + "\\" + soundType);
                soundEffects.Add(soundType, value);
            }
        }

        public void LoadSounds(ContentManager contentManager, T[] commonSounds, T[] soundsList)
        {
            // Both lists fill one dictionary, so an id that appears in both lists, or twice in
            // either one, makes Add throw.
            Clear();

            foreach (var soundType in soundsList)
            {
                SoundEffect value = contentManager.Load<SoundEffect>("Sounds\\" + channelName + "\\" + soundType);
                soundEffects.Add(soundType, value);
            }

            foreach (var soundType in commonSounds)
            {
                SoundEffect value = contentManager.Load<SoundEffect>("Sounds\\" + channelName + "\\" + soundType);
                soundEffects.Add(soundType, value);
            }
        }

        private IActiveInstance AddActiveInstance(T type, SoundEffectInstance newInstance, bool useEmitter = false)
        {
            ActiveInstance instance;
            // A released wrapper is reused when the pool has one; otherwise a new one is allocated
            // and registered with the pool.
            if (activeInstances.IsInstanceAvailable)
            {
                instance = activeInstances.GetFreeInstance();
                instance.Reset(type, newInstance, useEmitter);
            }
            else
            {
                instance = new ActiveInstance(type, newInstance, useEmitter);
                activeInstances.AddAllocatedInstance(instance);
            }

            return instance;
        }

        /// <summary>
        /// The order matters: the instance is stopped and returned to its id's pool while the
        /// wrapper still references it, and only then is the wrapper released and its slot freed.
        /// </summary>
        private void RemoveActiveInstance(int index, ActiveInstance instance)
        {
            instance.Instance.Stop();
            instancesPools[instance.SoundId].ReleaseInstance(instance.Instance);
            instance.Release();
            activeInstances.ReleaseInstance(index);
        }

        private SoundEffectInstance GetOrCreateNewSoundInstance(T type, bool loop)
        {
            DynamicPool<SoundEffectInstance> pool;
            // The pool for an id is created the first time that id is played.
            if (!instancesPools.TryGetValue(type, out pool))
            {
                pool = new DynamicPool<SoundEffectInstance>();
                instancesPools.Add(type, pool);
            }

            SoundEffectInstance result;
            if (pool.IsInstanceAvailable)
            {
                result = pool.GetFreeInstance();
                // A recycled instance keeps its previous looping mode, so it is set to match this
                // request.
                if (result.IsLooped != loop)
                {
                    result.IsLooped = loop;
                }
            }
            else
            {

                // soundEffects[type] throws for an id that was not loaded; PlaySound catches that
                // and returns the placeholder.
                result = soundEffects[type].CreateInstance();
                result.IsLooped = loop;
                pool.AddAllocatedInstance(result);

            }
            return result;
        }

        private void CleanActiveInstances()
        {
            for (int i = 0; i < activeInstances.ActiveCount; ++i)
            {
                var instance = activeInstances[i];
                if (instance.Instance.State == SoundState.Stopped)
                {
                    RemoveActiveInstance(i, instance);
                    // Stepping back checks index i again, since ActiveCount has just dropped by
                    // one and that slot may now hold a different wrapper.
                    --i;
                }
            }
        }

        public IActiveInstance PlaySound(T soundId, bool looping = false, bool startPaused = false)
        {
            if (SoundEngine.IsMute)
            {
                return ActiveInstance.Empty;
            }

            try
            {
                // Once the cap is reached the request is dropped rather than queued, and the
                // placeholder is returned.
                if (activeInstances.ActiveCount < maximumInstancesCount)
                {
                    SoundEffectInstance newInstance = GetOrCreateNewSoundInstance(soundId, looping);

                    // The volume is reset because a pooled instance keeps whatever volume a caller
                    // last set on it.
                    newInstance.Volume = 1.0f;
                    newInstance.Play();
                    // A sound started with startPaused stays paused until its own handle's Resume
                    // is called, because the channel's Resume only restarts sounds recorded as
                    // Playing.
                    if (isPause || startPaused)
                    {
                        newInstance.Pause();
                    }

                    return AddActiveInstance(soundId, newInstance);
                }
            }
            catch (Exception)
            {
            }

            return ActiveInstance.Empty;
        }


        public void Clear()
        {
            for (int i = 0; i < activeInstances.ActiveCount; ++i)
            {
                var activeInstance = activeInstances[i];
                // Active sounds are stopped, disposed and released; once the dictionaries are
                // emptied, LoadSounds must run again before PlaySound can find any id.
                activeInstance.Instance.Stop();
                activeInstance.Instance.Dispose();
                activeInstance.Release();
            }
            activeInstances.ReleaseAll();
            soundEffects.Clear();
            instancesPools.Clear();
            isPause = false;
        }


        public void Update(float elapsedSeconds)
        {
            // Stopped sounds are reclaimed only while the channel is not paused, so during a pause
            // they keep counting against the cap.
            if (!isPause)
            {
                CleanActiveInstances();
            } 
        }

        public void Pause()
        {
            if (isPause)
            {
                return;
            }
            
            isPause = true;
            for (int i = 0; i < activeInstances.ActiveCount; ++i)
            {
                var activeInstance = activeInstances[i];
                // Each sound's state is captured before pausing so that Resume can tell which ones
                // were playing.
                activeInstance.PreviousState = activeInstance.Instance.State;
                activeInstance.Instance.Pause();
            }
        }

        public void Stop()
        {
            // Stopped sounds still count against the cap until the next unpaused Update reclaims
            // them.
            for (int i = 0; i < activeInstances.ActiveCount; ++i)
            {
                var activeInstance = activeInstances[i];
                activeInstance.Stop();
            }

        }

        public void Resume()
        {
            if (!isPause)
            {
                return;
            }
            
            isPause = false;
            for (int i = 0; i < activeInstances.ActiveCount; ++i)
            {
                var activeInstance = activeInstances[i];
                // Sounds that were already paused or stopped when the channel was paused are left
                // as they are.
                if (activeInstance.PreviousState == SoundState.Playing)
                {
                    activeInstance.Instance.Resume();
                }
            }
        }
    }
}
