/*
 * Keeps global sound settings in static state. A mute flag and a volume both drive
 * SoundEffect.MasterVolume, and a music volume is stored beside them. A table of instance limits
 * per channel must be filled by RegisterChannel before GetChannelLimitations can read it.
 */
#region Using Statements

using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

#endregion

namespace Jalnonor.Games.Common.Sound
{
    public class SoundEngine
    {
        #region members
        private static Dictionary<string, int> channelLimits;
        #endregion

        #region properties
        /// <summary>
        /// Holds the volume to restore on unmute. It is seeded from MasterVolume when the type is
        /// first used, and every Volume set updates it, even while muted.
        /// </summary>
        private static float _unmutedVolume = SoundEffect.MasterVolume;
        private static bool _isMute = false;
        public static bool IsMute
        {
            get { return _isMute; }
            set 
            { 
                _isMute= value;
                if (_isMute)
                {
                    SoundEffect.MasterVolume = 0;
                }
                else
                {
                    SoundEffect.MasterVolume = _unmutedVolume;
                }
            }
        }

        public static float Volume
        {
            get 
            { if(IsMute)
                return 0;
              else
                return SoundEffect.MasterVolume; 
            }
            set
            {
                _unmutedVolume = value;
                // While muted, the new volume is only stored. For example: mute, then set Volume
                // to 0.5, then unmute, and MasterVolume becomes 0.5.
                if (!IsMute)
                {
                    SoundEffect.MasterVolume = value;
                }
            }

        }
        public static float MusicVolume { get; set; }
        #endregion

        static SoundEngine()
        {
            channelLimits = new Dictionary<string, int>();
        }

        public static void  RegisterChannel(string channelName, int maxInstances)
        {
            // Dictionary.Add throws if the same channel name is registered twice.
            channelLimits.Add(channelName, maxInstances);
        }

        public static int GetChannelLimitations(string channelName)
        {
            // Throws KeyNotFoundException for a channel name that was never registered.
            return channelLimits[channelName];
        }
    }
}
