/*
 * Builds a new ArrowHintDialog from the stored config on each CreateDialog call.
 */
namespace Chicken.HUD.TimeSlowingDialogs
{
	public class ArrowHintDialogFactory : TimeSlowingDialogFactory
	{
		private readonly ArrowHintDialogConfig _config;

		public ArrowHintDialogFactory(ArrowHintDialogConfig config)
		{
			_config = config;
		}

		public override TimeSlowingDialog CreateDialog()
		{
			return new ArrowHintDialog(_config);
		}
	}
}
