/*
 * Builds and runs one vertical chunk of the falling level as an ordered list of BlockModules. The
 * constructor creates an initial module whose left and right walls stand 390 apart and link to the
 * previous chunk's last walls. Each Update then recomputes which modules are visible, updates
 * every module, and asks the Generator for a new module whenever the chicken passes the start of
 * the next-to-last one. This continues until the generated grid height reaches the configured
 * limit, when the chunk flags EnvironmentLevel for a new chunk and stretches the progress bar to
 * the last module's end. Modules that fall far above the camera are destroyed. Pillows builds the
 * level-end area, steers the chicken to its centre and ends the level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Box2D.XNA;
using Chicken.Collectibles.Edibles;
using Chicken.Extensions;
using Chicken.HUD;
using Chicken.Player;
using Chicken.Storage;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Environment
{
	public class LevelChunk
	{
		/// <summary>
		/// Ordered from top to bottom, so the last element is always the newest module.
		/// </summary>
		protected List<BlockModule> modules;
		private BlockModule _newModule;
		private BlockModule _initial;
		private EnvironmentLevel _envLevel;
		private GeneratorConfig _config;
		private Generator _generator;

		/// <summary>
		/// Stays true from construction until the generated modules' grid heights add up to the
		/// configured GridYHeight.
		/// </summary>
		public bool CanGenerate;

		private float _progressBarStart;
		private float _progressBarEnd;

		/// <summary>
		/// Guards EnterTheChunk so that OnEnteredChunk fires only once after SetProgressBarParams
		/// resets it.
		/// </summary>
		private bool _updateProgressBarOnce;

		public delegate void OnEnteredChunkHandler(LevelChunk chunk);
		public event OnEnteredChunkHandler OnEnteredChunk;

		private Vector2 _topLeft;
		private int _id;

		/// <summary>
		/// Running totals: the count of every edible in each generated module, and the wall blocks
		/// sorted into sliding and hanging.
		/// </summary>
		public int CornCount;
		public int SlidingWallsCount;
		public int HangingWallsCount;

		public List<BlockModule> Modules
		{
			get { return modules; }
			set { modules = value; }
		}

		public float ProgressBarStart
		{
			get { return _progressBarStart; }
			set { _progressBarStart = value; }
		}


		public float ProgressBarEnd
		{
			get { return _progressBarEnd; }
			set { _progressBarEnd = value; }
		}

		public Vector2 TopLeft
		{
			get { return _topLeft; }
			set { _topLeft = value; }
		}

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}		

		private List<BlockModule> _visibleModules = new List<BlockModule>();

		private GameComponents _components = GameComponents.Instance;

		public LevelChunk()
		{
		}

		public LevelChunk(EnvironmentLevel eLvl, BlockModule prev, Generator g, GeneratorConfig config, Vector2 topLeft, int id)
		{
			// Order matters: modules must exist before CreateInitialModule adds to it, and
			// SetProgressBarParams reads both _config and the _initial module created just before
			// it.
			toBeErased = new List<BlockModule>();

			CanGenerate = true;

			_id = id;
			_envLevel = eLvl;
			_config = config;
			_generator = g;
			modules = new List<BlockModule>();

			_chunkStatus = new ChunkStatus();
			// Starts at zero and the initial module's height of 3 is never added, so only
			// generated modules count toward the configured limit.
			CountGridY = 0;

			CreateInitialModule(topLeft, prev);

			SetProgressBarParams(topLeft.Y);
		}

		public int CountGridY { get; private set; }

		private void SetProgressBarParams(float startY)
		{
			_updateProgressBarOnce = false;

			_progressBarStart = startY;
			// Uses the same 600-per-grid-unit factor as UpdateVisibleModules, e.g. a start of 0, a
			// configured GridYHeight of 10 and an initial height H give an end of 6000 + H.
			_progressBarEnd = _progressBarStart + _config.LevelChunkConstants.GridYHeight*600 + _initial.Height;
		}

		//Initialize the FIRST MODULE in the chunk - self generated
		//Only one time initialization - if first chunk == @OnCreation, else == @AfterLoad
		private void CreateInitialModule(Vector2 topLeft, BlockModule prev)
		{
			_topLeft = topLeft;
			// 390 is the horizontal gap between the left and right walls, and the same offset
			// places the right-hand blocks and the Pillows walls.
			Vector2 rightPos = new Vector2(topLeft.X + 390, topLeft.Y);

			//Left Block
			_initial = new BlockModule(topLeft, rightPos, this);
			_initial.GridYHeight = 3;

			var sheet = _components.GameplayScreen.GameplaySpriteSheet;

			InLevelBlock lb = null, rb = null;

			// For the first chunk prev is null, so lb and rb stay null when passed to LinkBlocks;
			// otherwise the new walls are linked to the previous chunk's last wall blocks.
			if (prev != null)
			{
				lb = prev.LeftBlocks.FastLast();
				rb = prev.RightBlocks.FastLast();
			}
			InLevelBlock lw1 = new InLevelBlock(sheet, new WallDef(0, 2), topLeft, false);
			// The second wall piece on each side sits 1200 below the chunk's top-left.
			InLevelBlock lw2 = new InLevelBlock(sheet, new WallDef(0, 1), topLeft + new Vector2(0, 1200), false);
		
			InLevelBlock.LinkBlocks(lb, lw1);
			InLevelBlock.LinkBlocks(lw1, lw2, true);

			//Right Block
			InLevelBlock rw1 = new InLevelBlock(sheet, new WallDef(0, 2), topLeft + new Vector2(390, 0), true);
			InLevelBlock rw2 = new InLevelBlock(sheet, new WallDef(0, 1), topLeft + new Vector2(390, 1200), true);

			InLevelBlock.LinkBlocks(rb, rw1);
			InLevelBlock.LinkBlocks(rw1, rw2, true);


			_initial.LeftBlocks.Add(lw1);
			_initial.LeftBlocks.Add(lw2);
			
			_initial.RightBlocks.Add(rw1);
			_initial.RightBlocks.Add(rw2);

			modules.Add(_initial);
			IncrementWallCounts(_initial);

			// The first chunk (id 0) gets no finish line; every later chunk gets a FinishLine
			// artefact at its top-left.
			if (_id > 0)
			{
				_components.GameplayScreen.ArtefactHandler.AddNewArtefact(EArtefact.FinishLine, topLeft);
			}
		}

		//Method for building an in level block
		private BlockModule BuildEnvironmentBlock(Vector2 leftPos, Vector2 rightPos)
		{
			var bm = new BlockModule(leftPos, rightPos, this);

			return bm;
		}
		
		//HEAP Area
		private ChunkStatus _chunkStatus;

		List<BlockModule> toBeErased;

		//UpdateChunk
		public virtual void Update(GameTime gameTime)
		{
			// Visibility is computed before the updates so that this frame's Draw calls use the
			// current camera position.
			UpdateVisibleModules();
			
			foreach(var bm in modules)
			{
				bm.Update(gameTime);
			}
			//TEST SUBJECT
			Vector2 chickPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();

			if (CanGenerate)
			{
				// The next-to-last module is used once there are two or more, so generation stays
				// one module ahead; with modules A, B and C, a new module is made when the
				// chicken's Y passes B.ModuleStart.
				var lastMod = modules.Count == 1 ? modules[modules.Count - 1] : modules[modules.Count - 2];
				if (chickPos.Y > lastMod.ModuleStart)
				{
					var lastModule = modules.FastLast();
					// The new module starts where the last wall line on each side ends, so the
					// walls continue without a gap.
					Vector2 leftPos = lastModule.LeftBlocks.FastLast().UniLine.EndingPoint;
					Vector2 rightPos = lastModule.RightBlocks.FastLast().UniLine.EndingPoint;

					CreateNewModule(lastModule, leftPos, rightPos);
				}
			}

			// Larger Y lies further down the level, since the progress end is the start plus the
			// chunk height; passing the start enters the chunk.
			if (chickPos.Y > _progressBarStart && !_updateProgressBarOnce)
				EnterTheChunk();

			ClearOldObjects();
		}

		/// <summary>
		/// Counts each wall block on both sides of a module as either sliding or hanging.
		/// </summary>
		private void IncrementWallCounts(BlockModule bm)
		{
			foreach(InLevelBlock ilb in bm.LeftBlocks)
			{
				IncrementWallCounts(ilb);
			}
			foreach (InLevelBlock ilb in bm.RightBlocks)
			{
				IncrementWallCounts(ilb);
			}
		}

		private void IncrementWallCounts(InLevelBlock ilb)
		{
			if (ilb.IsSlide)
				++SlidingWallsCount;
			else
				++HangingWallsCount;
		}

		//Create New Module
		private void CreateNewModule(BlockModule prev, Vector2 leftPos, Vector2 rightPos)
		{
			_newModule = BuildEnvironmentBlock(leftPos, rightPos);

			_generator.PopulateBlockModule(_newModule, prev, _chunkStatus, _config);

			CornCount += _newModule.Edibles.Count;
			
			modules.Add(_newModule);
			IncrementWallCounts(_newModule);
			this.CountGridY += _newModule.GridYHeight;
			
			// Once the limit is reached, generation stops for this chunk and EnvironmentLevel is
			// told it is time for a new chunk.
			if(_config.LevelChunkConstants.GridYHeight <= this.CountGridY)
			{
				CanGenerate = false;

				_envLevel.TimeForNewChunk = true;

				var chickPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();

				float diffA = _newModule.ModuleEnd - chickPos.Y;
				float diffB = _progressBarEnd - chickPos.Y;
				// diffA - diffB reduces to ModuleEnd - _progressBarEnd because the chicken
				// position cancels out, so the end moves to the new module's end; e.g. an end of
				// 6500 and a ModuleEnd of 6800 add 300 here and 300 to the HUD.
				_progressBarEnd += diffA - diffB;

				var hud = _components.GameplayScreen.FallingHud.ChunkProgressViewer;
				if (hud != null)
					hud.IncreaseLevelProgressEnd(diffA - diffB);
			}
		}

		private void EnterTheChunk()
		{
			_updateProgressBarOnce = true;

			//Event Triggered - EnvLevel will inform GameplayScreen
			if (OnEnteredChunk != null)
				OnEnteredChunk(this);
		}

		private void ClearOldObjects()
		{
			// The list is reused between frames; removal happens in a second loop because removing
			// from modules while enumerating it with foreach throws InvalidOperationException.
			toBeErased.Clear();

			// Only modules that end more than 400 above the camera position are destroyed.
			float bound = _components.Camera.Position.Y - 400;

			foreach (BlockModule bm in modules)
			{
				if (bm.ModuleEnd < bound)
				{
					//clear it
					bm.RemoveAndDestroy();
					toBeErased.Add(bm);
				}
			}
			foreach (BlockModule bm in toBeErased)
			{
				modules.Remove(bm);
			}
		}

		//Drawing Area

		public void DrawColsAndEdibles(GameTime gameTime)
		{
			foreach (BlockModule bm in _visibleModules)
				bm.DrawColsAndEdibles(gameTime);
		}

		public void DrawBehindObstacles(GameTime time)
		{
			foreach (BlockModule bm in _visibleModules)
				bm.DrawBehindObstacles(time);
		}

		public void DrawInFrontObstacles(GameTime time)
		{
			foreach (BlockModule bm in _visibleModules)
				bm.DrawInFrontObstacles(time);
		}

		public void DrawBlocks()
		{
			foreach (BlockModule bm in _visibleModules)
				bm.DrawBlocks();
		}

		public void DrawBoltz()
		{
			foreach (BlockModule bm in _visibleModules)
				bm.DrawBoltz();
		}

		private void UpdateVisibleModules()
		{
			_visibleModules.Clear();

			var gameplayScreen = GameComponents.Instance.GameplayScreen;
			// A module is visible if its top lies between 150 above the camera and 800 below it,
			// or if it starts above that window and reaches into it; e.g. with the camera at 1000
			// the window is 850 to 1800, and a module with top 500 and GridYHeight 2 ends at 1700,
			// so it is drawn.
			float bound = gameplayScreen.Camera.Position.Y - 150;

			float topSpanLimit = bound + 800 + 150;
			foreach (BlockModule bm in modules)
			{
				var moduleTop = bm.LeftPos.Y;
				var moduleBottom = moduleTop + bm.GridYHeight * 600f;

				if ((bound <= moduleTop && topSpanLimit >= moduleTop) ||
					(bound >= moduleTop && bound <= moduleBottom))
					_visibleModules.Add(bm);
			}
		}
	}

	/// <summary>
	/// Manages the end of the level: it adds final walls to the last module, detects the chicken
	/// passing them, steers it to the centre with capped speed and finishes the level.
	/// </summary>
	public class Pillows
	{
		public delegate void PillowLandingHandler();
		/// <summary>
		/// Static, so every Pillows instance raises the same subscribers; it fires from
		/// StartMovingToCenter.
		/// </summary>
		public static event PillowLandingHandler PlayerReachedPillows;

		private const float PlayerMaxYVelocityInPillows = 10;

		private Vector2 _lastPlayerPos;

		private float _verticalPixels;
		private float _horizontalPixels;
		private bool _playerIsMovingToCenter;

		private Vector2 _playerTarget;

		private Vector2 _leftPos;
		private Vector2 _rightPos;

		private StaticSprite _tex;

		private GameComponents _components = GameComponents.Instance;

		public void LoadContent(ISpriteSheet sheet)
		{
			_tex = sheet.GetSprite("LevelEndx390");
		}

		/// <summary>
		/// Requires at least one chunk with modules, because AddMoreLines reads the last module of
		/// the last chunk.
		/// </summary>
		public void AddPillowsToEnvironment(Vector2 leftPos)
		{
			//Initialize
			_lastPlayerPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
			
			_leftPos = leftPos;
			_rightPos = leftPos + new Vector2(390, 0);

			AddMoreLines();

			_playerIsMovingToCenter = false;
		}

		/// <summary>
		/// Adds one wall block to each side of the last module, linked to its previous last blocks,
		/// and grows its height by 2 grid units; the positions then move 1200 down, and the left
		/// one also moves left by the texture width, which is where Draw places the sprite and what
		/// Update's finish check uses.
		/// </summary>
		private void AddMoreLines()
		{
			//Complicated: Atm, for _leftPos/_rightPos is the position of the bottom of the level, but I need to add the last 2 walls of
			//level definition to it in order to finish off the plot
			var lastModule = _components.GameplayScreen.EnvironmentLevel.LevelChunks.FastLast().Modules.FastLast();

			InLevelBlock iblA = new InLevelBlock(_components.GameplayScreen.GameplaySpriteSheet, new WallDef(0, 2), _leftPos, false, false);
			InLevelBlock lastIblBlockCol = lastModule.LeftBlocks.FastLast();
			InLevelBlock.LinkBlocks(lastIblBlockCol, iblA, true);

			lastModule.LeftBlocks.Add(iblA);

			InLevelBlock iblB = new InLevelBlock(_components.GameplayScreen.GameplaySpriteSheet, new WallDef(0, 2), _rightPos, true, false);
			InLevelBlock lastIblBlockCol2 = lastModule.RightBlocks.FastLast();
			InLevelBlock.LinkBlocks(lastIblBlockCol2, iblB, true);
			
			lastModule.RightBlocks.Add(iblB);
			lastModule.GridYHeight += 2;

			_leftPos = _leftPos + new Vector2(-iblA.TextureWidth, 1200);
			_rightPos = _rightPos + new Vector2(0, 1200); 
		}

		public void Update(GameTime gameTime)
		{
			var gameplayScreen = _components.GameplayScreen;
			if (gameplayScreen.EnvironmentLevel.LevelChunks == null
				|| gameplayScreen.EnvironmentLevel.LevelChunks.Count == 0)
				return;
			
			//get the last module from the last chunk generated
			var chunk = gameplayScreen.EnvironmentLevel.LevelChunks[gameplayScreen.EnvironmentLevel.LevelChunks.Count - 1];
			if (chunk.Modules.Count == 0)
				return;

			var module = chunk.Modules[chunk.Modules.Count - 1];

			Vector2 lineStart = module.LeftBlocks[module.LeftBlocks.Count - 1].UniLine.StartingPoint;

			//Check for chicken height
		    var chickenPos = gameplayScreen.TestSubject.Position.WorldToVisual();

			// Triggers once the chicken is more than 600 below the start of the last left wall
			// line.
			if (chickenPos.Y > lineStart.Y + 600)
			{
				// The flag makes StartMovingToCenter run once; AddPillowsToEnvironment resets it.
				if (!_playerIsMovingToCenter)
				{
					StartMovingToCenter();
					_playerIsMovingToCenter = true;
				}

				if (chickenPos.Y > _leftPos.Y + 370)
				{
					gameplayScreen.OnLevelFinished();
				}
			}

			// Measured after the checks, so StartMovingToCenter uses the previous frame's vertical
			// movement.
			_verticalPixels = chickenPos.Y - _lastPlayerPos.Y;
			_lastPlayerPos = chickenPos;
		}

		private void StartMovingToCenter()
		{
			if (PlayerReachedPillows != null)
				PlayerReachedPillows();

			_components.GameplayScreen.Experiment.OnTransitionToPillowsStarted();
			_components.GameplayScreen.TriggerHealAnimation();
			_components.GameplayScreen.CollectibleEffectManager.Reset();
			var gameplayScreen = _components.GameplayScreen;
			var testSubject = gameplayScreen.TestSubject;
			var lastModule = gameplayScreen.EnvironmentLevel.LevelChunks.Last().Modules.Last();
			gameplayScreen.RemoveChickenFollowers();
			Vector2 playerPos = testSubject.Position.WorldToVisual();

			//last level block definition
			Vector2 rPos = lastModule.RightBlocks.Last().UniLine.EndingPoint;
			Vector2 lPos = lastModule.LeftBlocks.Last().UniLine.EndingPoint;

			// The target is the midpoint between the two final wall ends, at the left end's
			// height.
			_playerTarget = new Vector2((lPos.X + rPos.X)/2, lPos.Y);

			//This will keep chicken on target on X axis

			_horizontalPixels = ((_playerTarget.X - playerPos.X)/((_playerTarget.Y - playerPos.Y)/_verticalPixels));

			var velocity = testSubject.Snowman.Body.GetLinearVelocity();
			// Horizontal speed is zeroed and downward speed capped at 10; Min leaves slower or
			// upward speeds unchanged.
			testSubject.Snowman.Body.SetLinearVelocity(new Vector2(0, System.Math.Min(velocity.Y, PlayerMaxYVelocityInPillows)));
			// A fresh id registers the PillowLanding state under NeutralFalling before the player
			// enters that state.
			ID = ValueItemId.NewId();
			testSubject.NeutralFalling.Add(ID, new States.Special.PillowLanding());
			testSubject.EnterState(EStateType.NeutralFalling, true, true, false);
		}

		public void Draw(GameTime gameTime)
		{
			Renderer.DrawGraphics(_tex, _leftPos);
		}

		public ValueItemId ID;

		public float VerticalPixels
		{
			get { return _verticalPixels; }
			set { _verticalPixels = value; }
		}

		public float HorizontalPixels
		{
			get { return _horizontalPixels; }
			set { _horizontalPixels = value; }
		}

		public Vector2 PlayerTarget
		{
			get { return _playerTarget; }
			set { _playerTarget = value; }
		}

		public float Height { get; set; }

		public Vector2 LeftPos
		{
			get { return _leftPos; }
			set { _leftPos = value; }
		}
	}
}
