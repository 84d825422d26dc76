/*
 * Wraps the shared MediaPlayer for background music and does nothing whenever
 * MediaPlayer.GameHasControl is false. The volume is stored apart from the mute flag so that
 * unmuting restores it. playingGameMusic records whether the song now in the player was started
 * here, so Resume never restarts music this class did not start.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Jalnonor.Games.Common.Sound
{
    public class SongChannel
    {
        private bool isMute;

        private Song currentSong;
        private float volume;

        private bool playingGameMusic;

        public bool IsMute
        {
            get
            {
                return isMute;
            }
            set
            {
                isMute = value;
                // Muting writes 0 to the player but keeps the stored volume for when mute is
                // turned off.
                if (isMute)
                {
                    MediaPlayer.Volume = 0.0f;
                }
                else
                {
                    MediaPlayer.Volume = volume;
                }
            }
        }

        public float Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                // Without control the new value is discarded rather than kept for later.
                if (MediaPlayer.GameHasControl)
                {
                    this.volume = value;
                    if (!isMute)
                    {
                        MediaPlayer.Volume = volume;
                    }
                }
            }
        }

        public void LoadAndPlay(ContentManager contentManager, string songName, bool isLooped = true)
        {
            // Cleared first so that a start which fails or is skipped leaves Resume with nothing
            // to resume.
            playingGameMusic = false;
            if (MediaPlayer.GameHasControl)
            {
                Stop();

                // Loads from Sounds\Songs\<songName>; a missing asset throws from Load, which is
                // outside the try.
                currentSong = contentManager.Load<Song>("Sounds\\Songs\\" + songName);
                if (MediaPlayer.State != MediaState.Stopped)
                {
                    MediaPlayer.Stop();
                }

                try
                {
                    // Access and invalid-operation errors from the player are swallowed, which
                    // leaves playingGameMusic false.
                    MediaPlayer.Play(currentSong);
                    MediaPlayer.IsRepeating = isLooped;
                    playingGameMusic = true;
                }
                catch (UnauthorizedAccessException)
                {

                }
                catch(InvalidOperationException)
                {

                }
            }
        }

        public void Pause()
        {
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Pause();
            }
        }

        public void Resume()
        {
            if (MediaPlayer.GameHasControl)
            {
                // Only a paused player that holds this channel's own song is resumed.
                if (MediaPlayer.State == MediaState.Paused)
                {
                    if (playingGameMusic)
                    {
                        try
                        {
                            MediaPlayer.Resume();
                        }
                        catch (UnauthorizedAccessException)
                        {
                        	
                        }
                        catch(InvalidOperationException)
                        {
                            
                        }
                    }
                }
            }
        }

        public void Stop()
        {
            if (!MediaPlayer.GameHasControl)
            {
                return;
            }
            // The flag is cleared only when something was playing or paused.
            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
                playingGameMusic = false;
            }

        }
    }
}
