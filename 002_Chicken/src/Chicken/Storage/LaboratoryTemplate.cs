/*
 * Stored per-laboratory record of best results, the chosen skin and whether endless mode is
 * unlocked.
 */
using System;

namespace Chicken.Storage
{
    public class LaboratoryTemplate
    {
        /// <summary>
        /// Leaves every field at its default, while the skin constructor sets each one explicitly.
        /// </summary>
        public LaboratoryTemplate()
        {
        }

        public LaboratoryTemplate(ELaboratorySkin skin)
        {
            LongestCheckpoint = 0;
            HighestScore = 0;
            LongestPlaythrough = new TimeSpan();
            SelectedSkin = skin;

            IsEndlessUnlocked = false;
        }

        public int LongestCheckpoint;
        public int HighestScore;
        public TimeSpan LongestPlaythrough;
        public ELaboratorySkin SelectedSkin;

        public bool IsEndlessUnlocked;
    }
}
