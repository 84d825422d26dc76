/*
 * Runs a painting experiment whose progress is the painted amount reported by a PaintTrail. The
 * trail's PixelsPaintedIncreased event adds to a float buffer, whose truncated value becomes
 * ExperimentProgressCounter, and the counter's setter pushes it to a count drawer. Checkpoint
 * restarts and deaths reset the trail, and the buffer is saved and restored across deactivation
 * under "PixelsBuffered".
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Box2D.XNA;
using Chicken.Textures;

namespace Chicken.Experiments
{
	class WallPainter : Experiment
	{
		Chicken.Textures.PaintTrail _pt;

		ProgressDrawers.CountProgressDrawer _countDrawer;

		/// <summary>
		/// Running total of painted amounts after ToWorld, kept as a float so fractional reports
		/// add up: three reports of 0.4 give 1.2 and a counter of 1, where truncating each one
		/// would give 0.
		/// </summary>
		float _pixelsBuffered;

		GameComponents _components = GameComponents.Instance;

		public WallPainter (IChunkConfigProducer iccp):base(iccp)
		{
			_pt = new Chicken.Textures.PaintTrail();
			ProgressDrawer = _countDrawer = new ProgressDrawers.CountProgressDrawer();
		}

		public override string AnimationClipPath
		{
			get
			{
				if (LaboratoryRuntimeData.Name == ELaboratoryName.Military)
					return "paint_objective_count_results_m";
				else
					return "paint_objective_count_results";
			}
		}

		public override int ExperimentProgressCounter
		{
			get
			{
				return base.ExperimentProgressCounter;
			}
			set
			{
				base.ExperimentProgressCounter = value;
				// Every assignment, including the reset to zero in RestartExperiment, also
				// refreshes the count drawer.
				_countDrawer.UpdateCount(value);
			}
		}

		public override void InitializeExperimentData()
		{
			base.InitializeExperimentData();
			_pt.Initialize();
		}

		public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
		{
			base.LoadContent(sheet);
			_countDrawer.CountItem = sheet.GetSprite("paint_brush");
			_pt.LoadContent(sheet);
		}

		public override void RegisterHandlers()
		{
			base.RegisterHandlers();
			_pt.PixelsPaintedIncreased+=new PaintTrail.PixelsPaintedIncreasedHandler(_pt_PixelsPaintedIncreased);
			_components.GameplayScreen.LevelStartedFromLastCheckpoint+=new GameplayScreen.LevelStateHandler(GameplayScreen_LevelStartedFromLastCheckpoint);
		}

		void GameplayScreen_LevelStartedFromLastCheckpoint()
		{
			// Clears only the trail; _pixelsBuffered and the counter keep their values.
			_pt.Reset();
		}

		void _pt_PixelsPaintedIncreased(float pixels)
		{
			_pixelsBuffered+=pixels.ToWorld();
			ExperimentProgressCounter = (int)_pixelsBuffered;
		}

		public override void UnregisterHandlers()
		{
			base.UnregisterHandlers();
			// A new delegate over the same instance and method compares equal, so this removes the
			// handler added in RegisterHandlers.
			_pt.PixelsPaintedIncreased-=new PaintTrail.PixelsPaintedIncreasedHandler(_pt_PixelsPaintedIncreased);
			_components.GameplayScreen.LevelStartedFromLastCheckpoint-=  new GameplayScreen.LevelStateHandler(GameplayScreen_LevelStartedFromLastCheckpoint);
		}

		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			base.Update(gameTime);
			_pt.Update(gameTime);
		}

		public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
		{
			base.Draw(gameTime);
			_pt.Draw(gameTime);
		}

		public override string[] ExtraSpriteSheets
		{
			get
			{
				return new string[]{"Unpackable\\%\\BloodSplatter"};
			}
		}

		public override void OnDeath()
		{
			base.OnDeath();
			_pt.Reset();
		}

		public override void RestartExperiment()
		{
			base.RestartExperiment();
			ExperimentProgressCounter = 0;
			_pixelsBuffered = 0f;
		}

		public override void OnFinished()
		{
			base.OnFinished();
			GameplayScreen screen = GameComponents.Instance.GameplayScreen;
			// Below the bronze threshold nothing is added to the score and no hypothesis is
			// validated.
			if (ExperimentProgressCounter < Factory.Descriptions.BronzeScore)
				return;
			// For example, a counter of 50 with a ValueOfOneGoalPoint of 10 adds 500.
			screen.ScoreKeeper.Score += ExperimentProgressCounter*ValueOfOneGoalPoint;
			FinalScore = screen.ScoreKeeper.Score;
			ValidateHypothesis(MedalFromScore(screen.ScoreKeeper.Score));
		}

		public override void OnActivated()
		{
			base.OnActivated();
			_pt.Initialize();
			if (this.HasTombstonedData("PixelsBuffered"))
			{
				// Only the buffer is restored here; the next paint report sets the counter from
				// it.
				_pixelsBuffered = this.GetTombstoned<float>("PixelsBuffered", true);
			}
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			this.StoreGameplayData("PixelsBuffered", _pixelsBuffered);
		}
	}
}
