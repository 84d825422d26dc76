/*
 * Builds a menu preview animation for a skin. The skin id is mapped to its sprite name,
 * "PreviewAnim" is appended, and the texture and rectangle under that name in the menu screens'
 * sprite sheet become an animated sprite. For example, AlienSkinId 16 gives
 * "SkinAlienPreviewAnim".
 */
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

namespace Chicken.DLCFramework.Chicken.Previews
{
    class SkinPreviewRetriever
    {
        public AnimatedSprite GetSkinPreview(int skinId)
        {
            ISpriteSheet sheet = GameComponents.Instance.MenuScreensGroup.SpriteSheet;

            // Checks up front so an unknown id surfaces as an ArgumentException naming skinId, not
            // as a KeyNotFoundException.
            if (!CCFDLCConstants.SkinIdToSpriteName.ContainsKey(skinId))
            {
                throw new System.ArgumentException("Invalid skin id.", "skinId");
            }

            string spriteName = CCFDLCConstants.SkinIdToSpriteName[skinId];
            return GetAnimatedSprite(sheet, string.Format("{0}PreviewAnim", spriteName));
        }

        private AnimatedSprite GetAnimatedSprite(ISpriteSheet sheet, string p)
        {
            // Every preview shares these fixed settings; only the source rectangle and texture
            // depend on the name p.
            AnimationSettings settings = new AnimationSettings(3, 2, 6, 12f, 0f, Vector2.Zero, sheet.GetRectangle(p));
            Animation animation = new Animation(sheet.GetTexture(p), settings);
            AnimationState state = new AnimationState(animation);

            AnimatedSprite sprite = new AnimatedSprite();
            sprite.LoadContent(state);
            return sprite;
        }
    }
}
