/*
 * A time-slowing dialog that draws a sprite-sheet animation at (240, 400) over the base dimming
 * overlay. The constructor builds the animation from the config's name, grid, frame count and
 * rate. Update, Draw and SetAlpha call the base first, then forward to the sprite, so the
 * animation fades in and out with the overlay.
 */
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

namespace Chicken.HUD.TimeSlowingDialogs
{
	class AnimationsHintDialog : TimeSlowingDialog
	{
		private readonly AnimatedSprite _animatedHintSprite;

		public AnimationsHintDialog(AnimationsHintDialogConfig config, ISpriteSheet spriteSheet)
		{
			_animatedHintSprite = CreateAnimation(config, spriteSheet);
		}

		private AnimatedSprite CreateAnimation(AnimationsHintDialogConfig config, ISpriteSheet spriteSheet)
		{
			// Both the texture and the source rectangle are found by AnimationName. The rectangle
			// bounds the frame grid within the sheet.
			var spriteSheetTexture = spriteSheet.GetTexture(config.AnimationName);
			var spriteSheetArea = spriteSheet.GetRectangle(config.AnimationName);

			var animationConfig = new AnimationSettings(config.Columns, config.Rows, config.FrameCount,
				config.FrameRate, 0, Vector2.Zero, spriteSheetArea, 0);

			var animation = new Animation(spriteSheetTexture, animationConfig);
			AnimationState startingState = new AnimationState(animation);
			var animatedSprite = new AnimatedSprite();

			animatedSprite.LoadContent(startingState);
			animatedSprite.Position = new Vector2(240, 400);
			return animatedSprite;
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			_animatedHintSprite.Update(time);
		}

		public override void Draw(GameTime time)
		{
			base.Draw(time);
			_animatedHintSprite.Draw(time);
		}

		protected override void SetAlpha(float val)
		{
			base.SetAlpha(val);
			_animatedHintSprite.Alpha = val; 
		}
	}
}
