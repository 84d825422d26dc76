/*
 * Holds a fixed table that scores each listed collectible effect with a small integer, filled once
 * by the static constructor before the class is first used.
 */
using System.Collections.Generic;

namespace Chicken.Effects
{
    class EffectsEvilnesses
    {
        static EffectsEvilnesses()
        {
            // Scores run from -1 to 5, with no 4. DiseasedCorn is the only negative entry, and
            // InvertedControls, Fire, Frozen, HypnoChicken, Poison, DrillSergeant and HypnoSensei
            // share the top score of 5. Each key appears once; a repeated key would make the
            // initializer's Add throw while the type initializes, so an effect takes at most one
            // line here. An effect missing from the table has no entry: reading it with the
            // indexer fails, while TryGetValue returns false.
            Evilnesses = new Dictionary<EEffect, int>
                             {
                                 {EEffect.SpeedUp, 1},
                                 {EEffect.SpeedDown, 1},
                                 {EEffect.Indestructoid, 1},
                                 {EEffect.CornMagnet ,1},
                                 {EEffect.InvertedControls, 5},
                                 {EEffect.Water ,3},
                                 {EEffect.Fire ,5},
                                 {EEffect.Lantern,3},
                                 {EEffect.Sausage ,2},
                                 {EEffect.Booze,3},
                                 {EEffect.DeflectionShield ,1},
                                 {EEffect.CornRepellant,2},
                                 {EEffect.DiseasedCorn,-1},
                                 {EEffect.Frozen,5},
                                 {EEffect.BucketOfOrgans,2},
                                 {EEffect.HolyCross,1},
                                 {EEffect.HypnoChicken,5},
                                 {EEffect.Poison,5},
                                 {EEffect.Antidote,1},
                                 {EEffect.CollectibleLiar ,3},
                                 {EEffect.Curse,1},
                                 {EEffect.BadLuck ,1},
                                 {EEffect.FrankenCorn,3},
                                 {EEffect.Nuke,1},
                                 {EEffect.Decoy,1},
                                 {EEffect.DrillSergeant, 5},
                                 {EEffect.Adrenaline, 1},
                                 {EEffect.Bunker, 1},
                                 {EEffect.MysteryMilitary, 1},
                                 {EEffect.EMP, 1},
                                 {EEffect.Dematerializer, 1},
                                 {EEffect.ShrinkRay,3},
                                 {EEffect.SlowMo, 1},
                                 {EEffect.Clone, 1},
                                 {EEffect.PowerSwitchToggle, 1},
                                 {EEffect.DebugMode, 3},
                                 {EEffect.DeathFinger, 1},
                                 {EEffect.Anchor, 3},
                                 {EEffect.Bathysphere, 1},
                                 {EEffect.BubbledCorn, 2},
                                 {EEffect.Shrimp, 2},
                                 {EEffect.HypnoFish, 2},
                                 {EEffect.NinjaMask, 3},
                                 {EEffect.SuperNinjaChicken, 1},
                                 {EEffect.EvilSpirits, 3},
                                 {EEffect.SmokeCloud, 1},
                                 {EEffect.HypnoSensei, 5},
                             };
        }
        /// <summary>
        /// Public and static. The static constructor assigns it before any code can read it through
        /// the class.
        /// </summary>
        public static Dictionary<EEffect, int> Evilnesses;

    }
}
