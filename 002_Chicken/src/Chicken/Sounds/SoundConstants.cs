using System.Collections.Generic;
using System.Linq;

namespace Chicken.Sounds
{
    /// <summary>
    /// The sounds each channel loads. A channel loads a sound as "Sounds\[channel]\[value name]".
    /// </summary>
    public static class SoundConstants
    {
        /// <summary>
        /// The clicks and stamps of the buttons and message boxes; loaded once with the game's components.
        /// </summary>
        public static readonly UiSounds[] AllUiSounds =
        {
            UiSounds.click_1,
            UiSounds.click_2,
            UiSounds.click_3,
            UiSounds.click_4,
            UiSounds.click_5,
            UiSounds.click_6,
            UiSounds.confused,
            UiSounds.HappyChicken,
            UiSounds.FailedStamp,
            UiSounds.GoodStamp,
        };

        /// <summary>
        /// The main menu's sounds; loaded with the menu screens.
        /// </summary>
        public static readonly MenuSounds[] MenusSounds =
        {
            MenuSounds.Horn,
            MenuSounds.StaticNoiseIdle,
            MenuSounds.StaticNoiseLoop,
            MenuSounds.MenuSequenceLoop,
        };

        /// <summary>
        /// The chicken's state loops and its death; loaded with the gameplay screen.
        /// </summary>
        public static readonly StateSounds[] AllStateSounds =
        {
            StateSounds.NeutralLoop,
            StateSounds.HangingLoop,
            StateSounds.AcceleratingLoop,
            StateSounds.DeceleratingLoop,
            StateSounds.SlidingLoop,
            StateSounds.Death,
        };

        /// <summary>
        /// Gameplay sounds every laboratory uses: corn, power-ups, checkpoints, unlocks and the common effects
        /// (indestructoid, corn magnet, inverted controls, speed up, parachute).
        /// </summary>
        private static readonly GameplaySounds[] CommonGameplaySounds =
        {
            GameplaySounds.Corn,
            GameplaySounds.Powerup,
            GameplaySounds.Checkpoint,
            GameplaySounds.Unlock,
            GameplaySounds.IndestructoidLoop,
            GameplaySounds.MagnetLoop,
            GameplaySounds.IradiatedLoop,
            GameplaySounds.SpeedUpBoost,
            GameplaySounds.ParachuteOpen,
        };

        /// <summary>
        /// The sounds of each laboratory's own obstacles and effects: what the laboratory's experiments place
        /// (CampaignConstants, through the collectible factories) and their obstacles play; the explosions as in
        /// DestructibleObstacle.ExplosionSoundsByLab.
        /// </summary>
        private static readonly Dictionary<ELaboratoryName, GameplaySounds[]> LaboratoryGameplaySounds = new Dictionary<ELaboratoryName, GameplaySounds[]>
        {
            { ELaboratoryName.Trial, new[] { GameplaySounds.Explosion, GameplaySounds.BootKick, GameplaySounds.Grow } },
            { ELaboratoryName.Hatchery, new[] { GameplaySounds.Explosion, GameplaySounds.BootKick, GameplaySounds.Grow } },
            { ELaboratoryName.Butchery, new[] { GameplaySounds.Explosion, GameplaySounds.OrganSplash, GameplaySounds.IceCrackle,
                GameplaySounds.IceBreak, GameplaySounds.Grow, GameplaySounds.Parasite } },
            { ELaboratoryName.Cemetery, new[] { GameplaySounds.Explosion, GameplaySounds.FireLoop, GameplaySounds.FireBurst,
                GameplaySounds.PoisonedLoop, GameplaySounds.HypnoLoop, GameplaySounds.WailingWitchLoop, GameplaySounds.HolyCross,
                GameplaySounds.TrollLaugh, GameplaySounds.WaterSplash, GameplaySounds.Popcorn } },
            { ELaboratoryName.Military, new[] { GameplaySounds.Explosion, GameplaySounds.FireLoop, GameplaySounds.WaterSplash,
                GameplaySounds.Nuke, GameplaySounds.SergeantLoop, GameplaySounds.SniperGunshot, GameplaySounds.BootKick,
                GameplaySounds.Popcorn } },
            { ELaboratoryName.Physics, new[] { GameplaySounds.Explosion, GameplaySounds.EmpBlast, GameplaySounds.Shrink,
                GameplaySounds.Grow, GameplaySounds.Switch } },
            { ELaboratoryName.Aquarium, new[] { GameplaySounds.ExplosionAquarium, GameplaySounds.BubbleBurst, GameplaySounds.HypnoLoop,
                GameplaySounds.SquidLoop } },
            { ELaboratoryName.Ninja, new[] { GameplaySounds.ExplosionDojo, GameplaySounds.MysticLoop, GameplaySounds.SmokeBomb,
                GameplaySounds.SperjaLoop, GameplaySounds.SpiritsLoop, GameplaySounds.BootKick } },
        };

        /// <summary>
        /// The gameplay sounds a run in the given laboratory can play: the common ones and the laboratory's own.
        /// </summary>
        public static GameplaySounds[] GetGameplaySounds(ELaboratoryName laboratory)
        {
            // Each value returned is loaded as a file named after the enum member, so renaming a
            // member changes the asset path it loads from.
            GameplaySounds[] labSounds;
            // A laboratory without an entry gets only the common sounds. That shared array itself
            // is returned, so callers must not write into the result.
            if (!LaboratoryGameplaySounds.TryGetValue(laboratory, out labSounds))
                return CommonGameplaySounds;

            // A new array is built on each call, common sounds first. For example, Trial gives 9
            // common plus 3 own, so 12 sounds. None of the laboratory lists repeat a common sound,
            // and Concat would keep any duplicate.
            return CommonGameplaySounds.Concat(labSounds).ToArray();
        }
    }
}
