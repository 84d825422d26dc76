/*
 * Loads the gameplay sprite sheet for a skin id from "SpriteSheets/Chicken/" plus the skin's
 * sprite name, passing the default skin path as the second argument. For example, KnightSkinId 32
 * gives "SpriteSheets/Chicken/SkinKnight".
 */
namespace Chicken.DLCFramework.Chicken
{
    class SkinRetriever
    {
        const string ChickenSkinBasePath = "SpriteSheets/Chicken/";
        const string DefaultSkinBasePath = "SpriteSheets/Chicken/SkinDefault";

        public Textures.SpriteSheet GetChickenSkin(int skinId)
        {
            Textures.SpriteSheet sheet = new Textures.SpriteSheet();

            // An id with no entry throws KeyNotFoundException here; this method does no
            // ArgumentException check.
            string spriteName = CCFDLCConstants.SkinIdToSpriteName[skinId];
            string sheetBasePath = ChickenSkinBasePath + spriteName;
            sheet.LoadContent(sheetBasePath, DefaultSkinBasePath);

            return sheet;
        }
    }
}
