/*
 * Keeps a motion config and a sprite sheet, and builds a new MotionsHintDialog from them on each
 * CreateDialog call.
 */
using Chicken.Textures;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class MotionsHintDialogFactory : TimeSlowingDialogFactory
	{
		private readonly MotionsHintDialogConfig _config;
		private readonly ISpriteSheet _spriteSheet;

		public MotionsHintDialogFactory(MotionsHintDialogConfig config, ISpriteSheet spriteSheet)
		{
			_config = config;
			_spriteSheet = spriteSheet;
		}

		public override TimeSlowingDialog CreateDialog()
		{
			return new MotionsHintDialog(_config, _spriteSheet);
		}
	}
}
