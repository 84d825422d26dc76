/*
 * Abstract base for experiment overlays drawn over gameplay, shared by pause and result screens. A
 * result screen (IsPauseScreen false) gets several extra pieces from OtherControls: an animations
 * renderer, silver and gold score labels with a small star each, and a results clip loaded from
 * the experiment's animation path. OnShown fills those labels from the factory's descriptions and
 * puts each star to the right of its label. DrawControls draws the animations in their own sprite
 * batch after the base controls. Pause screens skip all of this, so those fields stay unset there.
 * Both retry paths also record the new play in analytics.
 */
using System.Collections.Generic;
using Chicken.Experiments;
using Chicken.Experiments.ResultAnimations;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.UserControls;

namespace Chicken.Screens
{
	abstract class ExperimentOverlayScreen : GameplayOverlayScreen
	{
		protected AnimationsRenderer _animationsRenderer;
		protected ClipRenderer _clipRenderer;

		//gold and silver for ever-increasing-score-based experiments

		protected TextBlock _tbSilverReq;
		protected TextBlock _tbGoldReq;

		protected StaticSprite _silverScoreStar;
		protected StaticSprite _goldScoreStar;

		public ExperimentOverlayScreen(ScreenGroupBase sgb) : base(sgb)
		{ }


		/// <summary>
		/// Uses the experiment's own icon when the sheet has one, otherwise the default icon, at
		/// 0.8 scale.
		/// </summary>
		protected override StaticSprite GetExperimentIcon()
		{
			string providedName = _components.GameplayScreen.ExperimentFactory.Name.ToString() + "Icon";

			StaticSprite provided;

			if (!_components.AlwaysLoadedScreensGroup.SpriteSheet.TryGetSprite(providedName, out provided))
			{
				provided = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentDefaultIcon");
			}

			provided.Scale = new Vector2(0.8f);

			return provided;
		}

		protected override IEnumerable<IControl> OtherControls()
		{
			List<IControl> toReturn = new List<IControl>();

			if (!IsPauseScreen)
			{
				// A new renderer is created each time the controls are built.
				_animationsRenderer = new AnimationsRenderer();

				SpriteFont cartoonistFont24 = _components.Fonts[EFont.SFCartoonist24];

				_tbSilverReq = new TextBlock("",
											 cartoonistFont24,
											 Color.Black,
											 480f,
											 null);

				_tbSilverReq.Alpha = 1f;

				_tbGoldReq = new TextBlock("",
										   cartoonistFont24,
										   Color.Black,
										   480f,
										   null);

				_tbGoldReq.Alpha = 1f;

				toReturn.Add(_tbSilverReq);
				toReturn.Add(_tbGoldReq);

				// Two separate sprites are taken from the same sheet entry, one per score, each
				// centred on its origin.
				_goldScoreStar = this.SpriteSheet.GetSprite("star_small");
				_goldScoreStar.Origin = _goldScoreStar.UnscaledSize / 2f;

				toReturn.Add(_goldScoreStar);
				_silverScoreStar = this.SpriteSheet.GetSprite("star_small");
				_silverScoreStar.Origin = _silverScoreStar.UnscaledSize / 2f;
				toReturn.Add(_silverScoreStar);

				CreateAnimationClip();
			}

			return toReturn;
		}

		/// <summary>
		/// Requires _animationsRenderer to exist; the clip is stored under the name "clip", and its
		/// renderer is kept so subclasses can drive the results count.
		/// </summary>
		protected void CreateAnimationClip()
		{
			AnimationClip clip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\Experiments\" + _experiment.AnimationClipPath);

			_animationsRenderer.AddToClipLibrary("clip", clip);

			_clipRenderer = _animationsRenderer.AddActiveClip("clip",
															  new Vector2(0, 30),
															  true,
															  _components.AlwaysLoadedScreensGroup.SpriteSheet,
															  "corn_kernel",
															  false);
		}


		public override void OnShown()
		{
			base.OnShown();

			if (!IsPauseScreen)
			{
				// Depends on OtherControls having built the labels and clip first; subclasses
				// place the labels there, before this reads their positions.
				_experiment.InitResultsAnimationClip(_clipRenderer);

				_tbSilverReq.SetNewTextAndWidth(_experiment.Factory.Descriptions.SilverScore.ToString(), 480);
				_tbGoldReq.SetNewTextAndWidth(_experiment.Factory.Descriptions.GoldScore.ToString(), 480);

				// Each star sits 30 pixels past the label's right edge at half its height. A label
				// at (120, 373) sized 60 by 30 puts the star at (210, 388).
				_silverScoreStar.Position = _tbSilverReq.Position + (_tbSilverReq.Size * new Vector2(1, 0.5f)) + (Vector2.UnitX * 30);
				_goldScoreStar.Position = _tbGoldReq.Position + (_tbGoldReq.Size * new Vector2(1, 0.5f)) + (Vector2.UnitX * 30);
			}
		}

		public override void DrawControls(GameTime time, Camera cam)
		{
			base.DrawControls(time, cam);

			if (!IsPauseScreen)
			{
				// Drawn in a separate batch after the base controls, so the animations appear over
				// them.
				Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _camera);

				_animationsRenderer.Draw();

				Renderer.EndBatch();
			}
		}

		protected override void TryAnotherLevelFromEnded(Button source)
		{
			base.TryAnotherLevelFromEnded(source);

			// Recorded after the base has handled the retry, with the experiment name and the
			// gameplay screen's current seed.
			_components.AnalyticsTracker.TrackPlayedExperiment(_experiment.Name, _components.GameplayScreen.TheSeed);
		}

		protected override void TryAnotherLevelFromRunning(Button source)
		{
			base.TryAnotherLevelFromRunning(source);

			_components.AnalyticsTracker.TrackPlayedExperiment(_experiment.Name, _components.GameplayScreen.TheSeed);
		}
	}
}
