/*
 * Carries the clip description that a motion hint dialog loads and plays.
 */
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class MotionsHintDialogConfig
	{
		public ClipDescription ClipDescription { get; set; }
	}
}
