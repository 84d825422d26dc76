/*
 * Result overlay shown when an experiment run fails. It reuses the base overlay's results
 * animation and its silver and gold score labels, and adds a goal panel showing the bronze
 * requirement. Update advances the results counter at five times real time. When the experiment
 * reports that the result is reached, GiveFail plays a "fail" stamp animation. The stamp's wording
 * depends on whether the chicken still has lives and on the experiment type. The failAwarded flag,
 * reset in OnShown, lets the stamp play once per showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Experiments;
using Chicken.Experiments.ResultAnimations;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
	class ExperimentFailedScreen : ExperimentOverlayScreen
	{
		#region Private members

		/// <summary>
		/// Guards GiveFail so the stamp animation and sound are added once per showing.
		/// </summary>
		private bool failAwarded;

		#endregion

		#region Constructors

		public ExperimentFailedScreen(ScreenGroupBase group) : base(group)
		{ }

		#endregion

		#region ExperimentOverlayScreen methods

		protected override Vector2 BtnReplayPos
		{
			get
			{
				return ButtonLowerRightPos(_btnReplay);
			}
		}

		protected override bool IsPauseScreen
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Overriden ExperimentOverlayScreen

		readonly Vector2 GoalContainerPos = new Vector2(75, 203);
		readonly Vector2 BronzeReqPos = new Vector2(250, 350);
		readonly Vector2 SilverGoalOffset = new Vector2(45, 170);
		readonly Vector2 GoldGoalOffset = new Vector2(232, 170);

		public override void OnShown()
		{
			// Old non-looping clips, such as the previous fail stamp, are removed and the flag is
			// reset before the base re-initialises the results clip.
			_animationsRenderer.ClearNonLoopingClips();
			failAwarded = false;

			base.OnShown();
		}

		private void GiveFail()
		{
			if (!failAwarded)
			{
				// The "fail" clip must already be in the library, which OtherControls does, so
				// OtherControls has to run before the result can be reached.
				var clip = _animationsRenderer.AddActiveClip("fail", Vector2.Zero, false, _components.AlwaysLoadedScreensGroup.SpriteSheet, "fail", true);

				// With lives left the failure is about time or results; with no lives the stamp
				// says the chicken died. The trailing asterisks match the asterisk on the small
				// footnote text.
				if (GameComponents.Instance.GameplayScreen.TestSubject.NumberOfLives > 0)
				{
					// Both timed experiment types get the time-expired wording; every other type
					// gets the undesirable-results wording.
					if (_experiment is TimeAttack || _experiment is FastNavigation)

					{
						clip.ReplaceLayerValue(LayerType.TextBlock, "fail_top_text", Strings.Time.ToUpperInvariant());
						clip.ReplaceLayerValue(LayerType.TextBlock, "fail_bottom_text", Strings.Expired.ToUpperInvariant() + "*");
					}
					else
					{
						clip.ReplaceLayerValue(LayerType.TextBlock, "fail_top_text", Strings.Undesirable.ToUpperInvariant());
						clip.ReplaceLayerValue(LayerType.TextBlock, "fail_bottom_text", Strings.Results.ToUpperInvariant() + "*");
					}
				}
				else
				{
					clip.ReplaceLayerValue(LayerType.TextBlock, "fail_top_text", Strings.Chicken.ToUpperInvariant());
					clip.ReplaceLayerValue(LayerType.TextBlock, "fail_bottom_text", Strings.Died.ToUpperInvariant() + "*");
				}

				clip.ReplaceLayerValue(LayerType.TextBlock, "small_text", "*" + Strings.StampFailure.ToUpperInvariant());

				_components.Audio.Ui.PlaySound(UiSounds.FailedStamp, false, false);

				failAwarded = true;
			}


		}

		protected override IEnumerable<IControl> OtherControls()
		{
			var baseControls = base.OtherControls().ToList();

			// The results animation is drawn 30 pixels below the top of the goal panel.
			_clipRenderer.DrawPosition = GoalContainerPos + new Vector2(0, 30);

			StaticSprite goalSprite = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("GoalBackground");
			goalSprite.Position = GoalContainerPos;

			_tbSilverReq.Position = GoalContainerPos + SilverGoalOffset;
			_tbGoldReq.Position = GoalContainerPos + GoldGoalOffset;

			// A missing bronze requirement shows placeholder text instead of failing on null.
			string requirements = _experiment.Factory.Descriptions.BronzeRequirement ?? "Forgot to add bronze requirement";

			TextBlock tbBronzeReq = new TextBlock(requirements.ToUpperInvariant(), _components.Fonts[EFont.SFCartoonist24], Color.White, 340, null);
			tbBronzeReq.ScaleToFit(1, false);
			// With the origin at the text's centre, BronzeReqPos is the centre point of the label.
			tbBronzeReq.Origin = tbBronzeReq.UnscaledSize / 2f;
			tbBronzeReq.Alpha = 1f;
			tbBronzeReq.Position = BronzeReqPos;

			baseControls.Add(tbBronzeReq);

			_animationsRenderer.AddToClipLibrary("fail", _components.CurrentContentManager.Load<AnimationClip>(@"Motions\UI\fail"));

			// The goal panel goes first in the list, ahead of the base controls and labels placed
			// on it.
			baseControls.Insert(0, goalSprite);

			return baseControls;
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Nothing more is updated while the screen is transitioning off.
			if (TransitionPosition > 0 && ScreenState == ScreenState.TransitionOff)
			{
				return;
			}

			// After a tombstone the results clip is initialised again before it is advanced.
			if (_wasTombstoned)
			{
				_experiment.InitResultsAnimationClip(_clipRenderer);
				_wasTombstoned = false;
			}

			if (_experiment.ResultState != ResultCountState.ReachedResult)
			{
				float update;
				// Elapsed time is multiplied by 5, so at 60 frames per second each frame advances
				// the count by about 0.083 instead of 0.0167.
				_experiment.UpdateClipRenderer(_clipRenderer, (float)gameTime.ElapsedGameTime.TotalSeconds * 5f, out update);

				// Checked straight after the update so the stamp appears on the same frame the
				// count finishes; on later frames the outer check skips both steps.
				if (_experiment.ResultState == ResultCountState.ReachedResult)
				{
					GiveFail();
				}
			}

			_animationsRenderer.Update((float)gameTime.ElapsedGameTime.TotalSeconds, TransitionAlpha);
		}
		#endregion
	}
}
