/*
 * Plain settings that name a sprite-sheet animation and give its grid, frame count and frame rate.
 */
namespace Chicken.HUD.TimeSlowingDialogs
{
	public class AnimationsHintDialogConfig
	{
		public string AnimationName { get; set; }
		public int Columns { get; set; }
		public int Rows { get; set; }
		public int FrameCount { get; set; }
		public int FrameRate { get; set; }
	}
}
