/*
 * A dialog that shows a localised text block and an arrow sprite over the dimming overlay. The
 * text is looked up by key in the Strings resources and split into lines at each '%' separator.
 * Right alignment moves the block's origin to its width. The arrow is anchored at its left middle
 * at the start point and rotated toward the target. Both elements take the dialog's alpha.
 */
using System;
using System.Text;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class ArrowHintDialog : TimeSlowingDialog
	{
		private StaticSprite _arrowSprite;
		private TextBlock _textBlock;

		public ArrowHintDialog(ArrowHintDialogConfig config)
		{
			CreateTextBlock(config);
			CreateArrowSprite(config);
		}

		private void CreateTextBlock(ArrowHintDialogConfig config)
		{
			var font = GameComponents.Instance.Fonts[config.Font];
			var fullText = Strings.ResourceManager.GetString(config.TextKey, Strings.Culture);

			// Each '%' becomes a line break. For example, "A%B" becomes "A", newline, "B",
			// newline, since AppendLine also ends the last line.
			var lines = fullText.Split(LineSeparator);

			var builder = new StringBuilder();
			foreach (var line in lines)
			{
				builder.AppendLine(line);
			}

			_textBlock = new TextBlock(builder.ToString(), font, Color.White, config.TextMaxWidth);
			_textBlock.Position = config.TextPosition;
			if (config.Align == TextAlign.Right)
			{
				// With the origin at the block's width, TextPosition marks the right edge of the
				// text.
				_textBlock.Origin = new Vector2(_textBlock.UnscaledSize.X, 0);
			}
		}

		private void CreateArrowSprite(ArrowHintDialogConfig config)
		{
			var spriteSheet = GameComponents.Instance.GameplayScreensGroup.SpriteSheet;
			_arrowSprite = spriteSheet.GetSprite("Arrow");

			_arrowSprite.Origin = new Vector2(0, _arrowSprite.UnscaledSize.Y / 2);
			_arrowSprite.Position = config.ArrowStartPosition;
			var difference = config.ArrowTarget - config.ArrowStartPosition;
			// For start (310, 245) and target (480, 245), the difference is (170, 0), so Atan2
			// gives 0 and the arrow points right.
			_arrowSprite.Rotation = (float) Math.Atan2(difference.Y, difference.X);
		}

		public override void Draw(GameTime time)
		{
			base.Draw(time);
			_arrowSprite.Draw(time);
			_textBlock.Draw(time);
		}

		protected override void SetAlpha(float val)
		{
			base.SetAlpha(val);
			_arrowSprite.Alpha = val;  
			_textBlock.Alpha = val;    
		}
	}
}
