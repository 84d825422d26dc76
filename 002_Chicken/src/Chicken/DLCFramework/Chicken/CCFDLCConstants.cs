/*
 * Defines the chicken skin catalogue: integer ids, sprite and thumbnail asset names, localized
 * display names, and the id lists used for previews and offers. The dictionaries are keyed by the
 * same ids. SkinRetriever and SkinPreviewRetriever turn an id into an asset name through
 * SkinIdToSpriteName, so every id they receive needs an entry there.
 */
using System.Collections.Generic;

namespace Chicken.DLCFramework.Chicken
{
    static class CCFDLCConstants
    {
        public const string DefaultSkinName = "SkinDefault";
        public const string AquariumSkinName = "SkinAquarium";
        public const string GirlySkinName = "SkinGirly";
        public const string NinjaSkinName = "SkinNinja";
        public const string AlienSkinName = "SkinAlien";
        public const string KnightSkinName = "SkinKnight";
        public const string VampireSkinName = "SkinVampire";
        /// <summary>
        /// BundleSkinName has a sprite-name entry, but the bundle has no entry in
        /// LocalizedSkinNames.
        /// </summary>
        public const string BundleSkinName = "Bundle";

        /// <summary>
        /// These thumbnail names are private and can only be reached through
        /// OfferIdToThumbnailName.
        /// </summary>
        const string AlienThumbnail = "SkinAlienThumb";
        const string KnightThumbnail = "SkinKnightThumb";
        const string VampireThumbnail = "SkinVampireThumb";
        const string NinjaThumbnail = "NinjaThumb";
        const string BundleThumbnail = "BundleThumb";

        /// <summary>
        /// The ids are dictionary keys in every table below, so they must stay distinct; a
        /// duplicate key in a collection initializer throws ArgumentException when the type
        /// initializes.
        /// </summary>
        public static readonly int DefaultSkinId = -1;
        public static readonly int AquariumSkinId = 0;
        public static readonly int GirlySkinId = 1;
        public static readonly int BundleId = 2;
        public static readonly int NinjaSkinId = 4;
        public static readonly int AlienSkinId = 16;
        public static readonly int KnightSkinId = 32;
        public static readonly int VampireSkinId = 64;

        /// <summary>
        /// BundleId is left out here. Every listed id has a key in SkinIdToSpriteName, so
        /// GetSkinPreview accepts each of them.
        /// </summary>
        public static readonly int[] AvailableSkinPreviews = 
        { DefaultSkinId, AquariumSkinId, GirlySkinId, NinjaSkinId, AlienSkinId, KnightSkinId, VampireSkinId };

        public static readonly int[] AllOfferIds = 
        { 
            DefaultSkinId, AquariumSkinId, GirlySkinId, NinjaSkinId, 
            AlienSkinId, KnightSkinId, VampireSkinId, BundleId
        };

        /// <summary>
        /// A subset of AllOfferIds: only the alien, knight and vampire skins.
        /// </summary>
        public static readonly  int[] DlcSkinOfferIds = 
        {
            AlienSkinId, KnightSkinId, VampireSkinId
        };

        /// <summary>
        /// There is no BundleId key here, so indexing with BundleId throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, string> LocalizedSkinNames = new Dictionary<int, string>
        {
            { DefaultSkinId, Strings.SkinDefault },
            { AquariumSkinId, Strings.SkinAquarium },
            { GirlySkinId, Strings.SkinGirly },
            { NinjaSkinId, Strings.SkinNinja },
            { AlienSkinId, Strings.SkinAlien },
            { KnightSkinId, Strings.SkinKnight },
            { VampireSkinId, Strings.SkinVampire },
        };

        public static readonly Dictionary<int, string> SkinIdToSpriteName = new Dictionary<int, string>
        {
            { DefaultSkinId, DefaultSkinName },
            { AquariumSkinId, AquariumSkinName },
            { GirlySkinId, GirlySkinName },
            { NinjaSkinId, NinjaSkinName },
            { AlienSkinId, AlienSkinName },
            { KnightSkinId, KnightSkinName },
            { VampireSkinId, VampireSkinName },
            { BundleId, BundleSkinName },
        };

        /// <summary>
        /// Only the ninja, alien, knight, vampire and bundle ids have thumbnails. Indexing with
        /// DefaultSkinId, AquariumSkinId or GirlySkinId throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, string> OfferIdToThumbnailName = new Dictionary<int, string>
        {
            { AlienSkinId, AlienThumbnail },
            { KnightSkinId, KnightThumbnail },
            { VampireSkinId, VampireThumbnail },
            { NinjaSkinId, NinjaThumbnail },
            { BundleId, BundleThumbnail },
        };
    }
}
