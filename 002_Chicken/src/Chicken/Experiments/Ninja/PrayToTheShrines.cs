/*
 * Measures how long the chicken carries the EvilSpirits effect while alive. Each update adds the
 * elapsed seconds to a total. The property setter mirrors that total to the time drawer and,
 * rounded, to the experiment's progress counter. On finish, a total at or above the bronze
 * threshold validates the hypothesis with a medal taken from the gameplay score, not from the
 * seconds. The raw total is stored on deactivation and read back on activation when tombstoned
 * data exists.
 */
using System;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Ninja
{
	class PrayToTheShrines : Experiment
	{
		const string SecondsString = "SecondsWithEvilSpirits";

		TimeProgressDrawer _timeDrawer;

		float _secondsWithEvilSpirits;
		public float SecondsWithEvilSpirits
		{
			get
			{
				return _secondsWithEvilSpirits;
			}
			set
			{
				_secondsWithEvilSpirits = value;
				_timeDrawer.UpdateSeconds(value);
				// Math.Round uses banker's rounding by default, so 2.5 seconds counts as 2 and 3.5
				// seconds counts as 4.
				ExperimentProgressCounter = (int)Math.Round(value);
			}
		}

		private GameComponents _components = GameComponents.Instance;

		public PrayToTheShrines(IChunkConfigProducer iccp)
			: base(iccp)
		{
			// The drawer is published as the base ProgressDrawer and kept in _timeDrawer. It must
			// exist before any setter call, because the setter calls it.
			ProgressDrawer = _timeDrawer = new TimeProgressDrawer(EFont.CartonSixReallyLarge, 3, 2);
		}

		public override void LoadContent(Textures.ISpriteSheet sheet)
		{
			base.LoadContent(sheet);
			_timeDrawer.Sprite = sheet.GetSprite("EvilSpirits");
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			if(ChickenHasEvilSpirits())
			{
				// Time accumulates only while the effect is present and the chicken is not dead.
				// The += goes through the setter, so the drawer and counter follow every frame.
				SecondsWithEvilSpirits += time.ElapsedSeconds();
			}
		}

		public override void InitializeExperimentData()
		{
			base.InitializeExperimentData();
			SecondsWithEvilSpirits = 0;
		}

		private bool ChickenHasEvilSpirits()
		{
			GameplayScreen gameplayScreen = _components.GameplayScreen;
			return gameplayScreen.CollectibleEffectManager.GetEffectForName(EEffect.EvilSpirits) != null
				&& !gameplayScreen.TestSubject.IsDead;
		}

		public override void OnFinished()
		{
			base.OnFinished();
			// The threshold is checked against seconds, but the medal comes from
			// ScoreKeeper.Score.
			if(SecondsWithEvilSpirits >= Factory.Descriptions.BronzeScore)
			{
				ValidateHypothesis(MedalFromScore(_components.GameplayScreen.ScoreKeeper.Score));
			}
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			this.StoreGameplayData(SecondsString, _secondsWithEvilSpirits);
		}

		public override void OnActivated()
		{
			base.OnActivated();
			if(this.HasTombstonedData(SecondsString))
			{
				// This writes the backing field directly, so neither the drawer nor the counter is
				// touched here.
				_secondsWithEvilSpirits = this.GetTombstonedOrDefault(SecondsString, 0f);
			}
		}

		public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
		{
			base.InitResultsAnimationClip(renderer);
			renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Static, "count_item", "EvilSpirits_goal");
		}
	}
}
