/*
 * Settings for an arrow hint: arrow start and target, text position, resource key, maximum text
 * width, font and alignment. The last three default to 250, SFCartoonist24 and left.
 */
using Microsoft.Xna.Framework;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class ArrowHintDialogConfig
	{
		public Vector2 ArrowStartPosition;
		public Vector2 ArrowTarget;
		public Vector2 TextPosition;
		public string TextKey;
		public float TextMaxWidth;
		public EFont Font;
		public TextAlign Align;

		public ArrowHintDialogConfig(Vector2 arrowStart, Vector2 arrowTarget, Vector2 textPos, string textKey,
			float textWidth = 250, EFont font = EFont.SFCartoonist24, TextAlign align = TextAlign.Left)
		{
			ArrowStartPosition = arrowStart;
			ArrowTarget = arrowTarget;
			TextPosition = textPos;
			TextKey = textKey;
			TextMaxWidth = textWidth;
			Font = font;
			Align = align;
		}
	}
}
