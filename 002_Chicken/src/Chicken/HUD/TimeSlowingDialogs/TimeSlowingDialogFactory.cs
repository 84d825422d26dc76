/*
 * An abstract source of new TimeSlowingDialog instances through CreateDialog.
 */
namespace Chicken.HUD.TimeSlowingDialogs
{
	public abstract class TimeSlowingDialogFactory 
	{
		public abstract TimeSlowingDialog CreateDialog();
	}
}
