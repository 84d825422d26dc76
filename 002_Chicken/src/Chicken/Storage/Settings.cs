/*
 * Holds the player's audio, input and display preferences as plain public fields. A new instance
 * starts from the defaults in ResetToDefault, and UserTemplate stores the whole object under one
 * key in isolated storage.
 */
namespace Chicken.Storage
{
    public class Settings
    {
        #region Constructors

        public Settings()
        {
            this.ResetToDefault();
        }

        #endregion Constructors

        #region Properties

        public float MusicVolume;
        public float EffectsVolume;
        public bool EnableLeftHanded;
        public bool DisableVibrations;
        public bool DoNotPlayIntroMovie;
        public bool MuteAllSounds;

        public float AccelerometerSensitivity;
        public string Language;
        #endregion Properties

        #region Utils Methods

        /// <summary>
        /// Restores every field to its default: both volumes 0.75 on a 0 to 1 scale and
        /// accelerometer sensitivity 0.5. Every flag is false, and Language is null, meaning no
        /// language has been chosen.
        /// </summary>
        public void ResetToDefault()
        {
            MusicVolume = 0.75f;
            EffectsVolume = 0.75f;
            EnableLeftHanded = false;
            DisableVibrations = false;
            DoNotPlayIntroMovie = false;
            MuteAllSounds = false;
            AccelerometerSensitivity = 0.5f;
            Language = null;
        }
        #endregion Utils Methods
    }
}
