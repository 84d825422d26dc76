namespace Chicken.Sounds
{
        /// <summary>
        /// Interface sound identifiers: six click variants, chicken reactions and stamp sounds.
        /// </summary>
        public enum UiSounds
        {
            click_1 = 0,
            click_2,
            click_3,
            click_4,
            click_5,
            click_6,
            confused,
            HappyChicken,
            FailedStamp,
            GoodStamp,
        }
}
