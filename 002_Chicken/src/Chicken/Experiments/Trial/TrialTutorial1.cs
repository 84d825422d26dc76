/*
 * A tutorial trial that hides the lives, multiplier and effects viewers, loads two extra hint
 * sprite sheets, gives no life at checkpoints and defaults to 10000 lives. The first Update after
 * InitializeExperimentData shows a tilt animation hint. A checkpoint reached while the current
 * chunk ID is 1 shows a tap motion-clip hint.
 */
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Motions.DataTypes;
using Chicken.Environment.ChunkConfigs;

namespace Chicken.Experiments.Trial
{
	class TrialTutorial1 : SurviveAndGatherCorn
	{
		private readonly string[] _extraSpriteSheets =
		{
			@"SpriteSheets\TutorialHints\Tutorial1Hint1",
			@"SpriteSheets\TutorialHints\Tutorial1Hint2"
		};

		private readonly HudConfig _hudConfig = new HudConfig
		{
			IgnoreLivesViewer = true,
			IgnoreMultiplierViewer = true,
			IgnoreEffectsViewer = true
		};

		private GameComponents _components = GameComponents.Instance;
		bool _firstUpdate;

		public override bool GivesLifeAtCheckpoint
		{
			get { return false; }
		}

		public override string[] ExtraSpriteSheets
		{
			get
			{
				return _extraSpriteSheets;
			}
		}

		public override HudConfig HudConfig
		{
			get
			{ 
				return _hudConfig; 
			}
		}


		public TrialTutorial1(IChunkConfigProducer iccp, int initialLives = 10000)
			: base(iccp, initialLives)
		{
		}

		public override void InitializeExperimentData()
		{
			base.InitializeExperimentData();
			// Setting the flag on every initialisation makes the tilt hint appear again after each
			// restart.
			_firstUpdate = true;
		}

		public override void OnCheckpoint()
		{
			base.OnCheckpoint();

			var gameplayScreen = _components.GameplayScreen;
			// Only chunk 1 gets the tap hint; other checkpoints just run the base behaviour.
			if (gameplayScreen.EnvironmentLevel.CurrentChunkID == 1)
			{
				var factory = new MotionsHintDialogFactory(new MotionsHintDialogConfig
					{
						ClipDescription = new ClipDescription("TutorialHints\\Tutorial1Tap")
					},
					gameplayScreen.GameplaySpriteSheet);
				gameplayScreen.FallingHud.ShowTimeSlowingDialogConfig(factory);
			}
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			if(_firstUpdate)
			{
				var gameplayScreen = _components.GameplayScreen;

				// The frame grid is 6 by 4, which gives 24 cells, of which 21 frames are played.
				var factory = new AnimationsHintDialogFactory(new AnimationsHintDialogConfig
				{
					AnimationName = "TiltHint",
					Columns = 6,
					Rows = 4,
					FrameCount = 21,
					FrameRate = 12,
				},
				gameplayScreen.GameplaySpriteSheet);

				gameplayScreen.FallingHud.ShowTimeSlowingDialogConfig(factory);

				// Clearing the flag limits the hint to one showing per initialisation.
				_firstUpdate = false;
			}
		}
	}
}
