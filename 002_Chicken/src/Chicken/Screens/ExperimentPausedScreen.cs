/*
 * Pause overlay that shows the current experiment's details over gameplay. Because IsPauseScreen
 * is true, the base builds no results animation or score labels, and the details control is the
 * only extra control. Update fades the details with the screen transition before the base update
 * runs.
 */
using System.Collections.Generic;
using Chicken.Experiments;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.Screens
{
	class ExperimentPausedScreen : ExperimentOverlayScreen
	{
		private ExperimentDetailsControl _details;

		public ExperimentPausedScreen(ScreenGroupBase sgb) : base(sgb)
		{ }

		protected override bool IsPauseScreen
		{
			get
			{
				return true;
			}
		}

		protected override IEnumerable<IControl> OtherControls()
		{
			// A new details control is built for the gameplay screen's current factory each time
			// controls are created.
			_details = new ExperimentDetailsControl(new Vector2(0, 0), new Vector2(480, 800), _components.GameplayScreen.ExperimentFactory);

			return new List<IControl>
			{
				_details
			};
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Keeps the details' alpha matched to the transition as the screen fades in and out.
			_details.SetAlpha(TransitionAlpha);

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}
	}
}
