/*
 * Keeps an animation config and a sprite sheet, and builds a new AnimationsHintDialog from them on
 * each CreateDialog call. Each dialog therefore starts with its own animation and state.
 */
using Chicken.Textures;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class AnimationsHintDialogFactory : TimeSlowingDialogFactory
	{
		private readonly AnimationsHintDialogConfig _config;
		private readonly ISpriteSheet _spriteSheet;

		public AnimationsHintDialogFactory(AnimationsHintDialogConfig config, ISpriteSheet spriteSheet)
		{
			_config = config;
			_spriteSheet = spriteSheet;
		}

		public override TimeSlowingDialog CreateDialog()
		{
			return new AnimationsHintDialog(_config, _spriteSheet);
		}
	}
}
