/*
 * Owns the game's sound channels and tracks when the game paused the player's own music. The
 * constructor registers four named engine channels with their sizes, wraps each in a typed
 * channel, and adds a song channel. StopOtherPlayback records the media player state once and
 * pauses it; ResumeOtherPlayback resumes only if that recorded state was Playing, then clears the
 * flag. Update forwards elapsed time to the four effect channels.
 */
namespace Chicken.Sounds
{
    using Jalnonor.Games.Common.Sound;
    using Microsoft.Xna.Framework.Media;

    public class ChickenSounds
    {
        MediaState previousMediaState;
        bool gameInterfered = false;
        bool wasDeactivatedWithGameInterfered = false;
        public SongChannel Soundtrack;

        public void Deactivated()
        {
            // Resumes paused user music but leaves gameInterfered set.
            if (this.gameInterfered)
            {
                if (this.previousMediaState == MediaState.Playing)
                    MediaPlayer.Resume();
            }
        }

        public void Activated()
        {
        }

        public void ResumeOtherPlayback()
        {
            if (this.gameInterfered)
            {
                if (this.previousMediaState == MediaState.Playing)
                    MediaPlayer.Resume();
            }
            // Cleared so the next StopOtherPlayback records the player state afresh.
            this.gameInterfered = false;
        }

        public void StopOtherPlayback()
        {
            // Records the state only on the first interference. Once paused, a second call would
            // otherwise read Paused and lose the original Playing.
            if (this.gameInterfered == false || this.wasDeactivatedWithGameInterfered)
            {
                this.wasDeactivatedWithGameInterfered = false;
                this.gameInterfered = true;
                this.previousMediaState = MediaPlayer.State;
            }
            MediaPlayer.Pause();
        }

        public SingleInstanceSoundChannel<StateSounds> States { get; private set; }
        public SoundChannel<GameplaySounds> Gameplay { get; private set; }
        public SoundChannel<UiSounds> Ui { get; private set; }
        public SoundChannel<MenuSounds> Menus { get; private set; }

        public ChickenSounds()
        {
            // The capacities cap how many sounds each channel plays; the names must match those
            // given to the typed channels below.
            SoundEngine.RegisterChannel("Menus", 5);
            SoundEngine.RegisterChannel("Ui", 10);
            SoundEngine.RegisterChannel("Gameplay", 32);
            SoundEngine.RegisterChannel("States", 1);

            this.Menus = new SoundChannel<MenuSounds>(MenuSoundsEqualityComparer.Default, "Menus");
            Ui = new SoundChannel<UiSounds>(UiSoundsEqualityComparer.Default, "Ui");
            Gameplay = new SoundChannel<GameplaySounds>(GameplaySoundsEqualityComparer.Default, "Gameplay");
            States = new SingleInstanceSoundChannel<StateSounds>(StateSoundsEqualityComparer.Default, "States");
            this.Soundtrack = new SongChannel();
        }

        public void OnDeactivated()
        {
        }

        private int _lastClicked = 0;
        public void PlayClick()
        {
            // Redraws until the pick differs from the last click. Since _lastClicked starts at 0,
            // the first click never uses sound 0.
            int nSnd = RandomHelper.NextInt(0, 6);
            while (nSnd == _lastClicked) nSnd = RandomHelper.NextInt(0, 6);
            _lastClicked = nSnd;
            // The index is cast straight to UiSounds, so the click sounds are the enum values with
            // those numbers.
            UiSounds uiSnd = (UiSounds)nSnd;
            Ui.PlaySound(uiSnd,false,false);         
        }
        public void PlaySadClick()
        {
            Ui.PlaySound(UiSounds.confused,false,false);
        }

        public void Update(float elapsedSeconds)
        {
            Gameplay.Update(elapsedSeconds);
            States.Update(elapsedSeconds);
            Ui.Update(elapsedSeconds);
            Menus.Update(elapsedSeconds);
        }
    }
}
