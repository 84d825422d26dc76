/*
 * Builds and manages the vertical run of level chunks that the test subject moves through. Each
 * chunk comes from a per-chunk generator config and starts where the previous chunk's last left
 * wall ends. When a chunk reports that it was entered, the handler advances the checkpoint and the
 * chunk counters and raises EnteredNewChunk. When the config producer returns null, pillows are
 * placed at the last wall instead of a new chunk. The checkpoint is stored on deactivation and
 * read back in LoadContent, which restarts generation at the saved chunk id.
 */
namespace Chicken.Environment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Chicken.Extensions;
    using Chicken.Obstacles.Data;
    using Chicken.Sounds;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Media;


    using Vector2 = Microsoft.Xna.Framework.Vector2;

    public class EnvironmentLevel
    {
        public delegate void EnteredNewChunkDelegate(LevelChunk oldChunk, LevelChunk newChunk);

        public delegate void GeneratingNewUnmetChunkDeleg(int chunkId);

        public delegate void HitANewWallDelegate(InLevelBlock oldWall, InLevelBlock newWall);

        public delegate void HitAWallDelegate(InLevelBlock wall);

        public const float ScreenWidth = 480f;

        public const float ScreenHeight = 800f;

        public const float GRIDX = 130f;

        public const float GRIDY = 600f;

        public const int MODULEHEIGHT = 1800;

        public const int STRIPHEIGHT = 300;

        public const float LEVELXWIDTH = 3f;

        public const float WORLD_WIDTH = 14.4f;

        /// <summary>
        /// Built once per type; CreateEnvironmentLines yields 12 entries.
        /// </summary>
        private static List<WallDef> _environmentLines = CreateEnvironmentLines();

        public event EnteredNewChunkDelegate EnteredNewChunk;

        public event HitANewWallDelegate HitANewWall;

        public event HitAWallDelegate HitAWall;

        public event GeneratingNewUnmetChunkDeleg GeneratingNewUnmetChunk;
        
        public bool ForcedRestartFromLastCheckpoint = false;

        /// <summary>
        /// Id of the chunk the chicken has reached; FindChickenChunk matches on it, and it grows by
        /// one per accepted chunk entry.
        /// </summary>
        public int ChickenChunkID;

        /// <summary>
        /// Consumed by Update, which builds at most one chunk per frame and then clears the flag.
        /// </summary>
        public bool TimeForNewChunk;

        public static readonly Rectangle ScreenRectangle = new Rectangle(0, 0, 480, 800);

        public const float PixelsToMeters = 0.005f;

        public const float WorldToMeters = 0.16666667f;

        public const int ModuleGridYHeight = 3;

        private Pillows _levelEnd;

        private bool _pillowAdded;

        /// <summary>
        /// Chunks found stale during Update's loop; they are removed afterwards so that
        /// _levelChunks is not changed while it is being enumerated.
        /// </summary>
        private List<LevelChunk> _toBeRemoved;

        private List<LevelChunk> _levelChunks;

        /// <summary>
        /// Config index and id for the next chunk that AddNewChunk builds; it advances when a chunk
        /// is entered, not when one is created.
        /// </summary>
        private int _currentChunkID;

        private int _currentChunkConstantsId;

        private Generator _generator;

        private InLevelBlock _lastWallHit;

        private LastSavedCheckpoint _lsc;

        public Vector2 WORLD_LEFT_POS = new Vector2(45f, 0f);

        private GameComponents _components = GameComponents.Instance;

        public bool _fromLastCheckpoint;

        /// <summary>
        /// Math.Round uses banker's rounding, so 200/130 ≈ 1.54 gives 2, 195/130 = 1.5 gives 2 and
        /// 65/130 = 0.5 gives 0.
        /// </summary>
        public static int PixelToGridX(float pixelDistance)
        {
            return (int)Math.Round(pixelDistance / GRIDX);
        }

        public bool PillowAdded
        {
            get { return _pillowAdded; }
            set { _pillowAdded = value; }
        }

        public Pillows LevelEnd
        {
            get { return _levelEnd; }
            set { _levelEnd = value; }
        }

        public List<LevelChunk> LevelChunks
        {
            get { return _levelChunks; }
            set { _levelChunks = value; }
        }

        public int CurrentChunkID
        {
            get { return _currentChunkID; }
            set { _currentChunkID = value; }
        }

        public int CurrentChunkConstantId
        {
            get { return _currentChunkConstantsId; }
            set { _currentChunkConstantsId = value; }
        }

        public Generator Generator
        {
            get { return _generator; }
            set { _generator = value; }
        }

        public Random Random { get; set; }

        public InLevelBlock LastWallHit
        {
            get { return _lastWallHit; }
            set
            {
                // HitAWall fires on every non-null assignment, even a repeat of the same wall;
                // HitANewWall fires only when the wall changes. Assigning null clears the value
                // without raising either event.
                if (value != null && HitAWall != null)
                {
                    HitAWall(value);
                }

                if (value == _lastWallHit)
                {
                    return;
                }

                if (value != null && HitANewWall != null)
                {
                    HitANewWall(_lastWallHit, value);
                }

                _lastWallHit = value;
            }
        }

        public LastSavedCheckpoint LastSavedCheckpoint
        {
            get
            {
                return _lsc;
            }
            set { _lsc = value; }
        }

        /// <summary>
        /// The generator is created and loaded once here and reused for every chunk; checkpoint id
        /// 0 stands for no real checkpoint yet.
        /// </summary>
        public EnvironmentLevel()
        {
            _currentChunkID = 0;
            ChickenChunkID = 0;
            // 0 == kinda like meaningless in our case
            LastSavedCheckpoint = new LastSavedCheckpoint { ID = 0 };
            _generator = new Generator();
            _generator.LoadContent();
        }

        public void LoadContent()
        {
            // A checkpoint saved by OnDeactivated makes generation restart at that chunk id
            // instead of at 0.
            if (this.HasTombstonedData("LastSavedCheckpoint"))
            {
                _lsc = this.GetTombstonedOrDefault<LastSavedCheckpoint>(
                    "LastSavedCheckpoint", default(LastSavedCheckpoint), true);

                CreateInitialChunks(_lsc);
            }
            else
            {
                CreateInitialChunks(null);
            }
        }

        /// <summary>
        /// Resets all chunk state. Pillows are prepared only for a finite level. When a checkpoint
        /// is given, the first chunk takes its id but is still placed at WORLD_LEFT_POS.
        /// </summary>
        public void CreateInitialChunks(LastSavedCheckpoint? lsc = null)
        {
            _levelChunks = new List<LevelChunk>();
            _toBeRemoved = new List<LevelChunk>();
            _pillowAdded = false;
            if (!_components.GameplayScreen.Experiment.ChunkConfigProducer.IsInfinite)
            {
                _levelEnd = new Pillows();
                _levelEnd.LoadContent(_components.GameplayScreen.GameplaySpriteSheet);
            }
            _currentChunkID = lsc.HasValue ? lsc.Value.ID : 0;
            CreateNewLevelChunk(lsc != null);
        }

        /// <summary>
        /// Ranges are half-open, [ProgressBarStart, ProgressBarEnd). The first match wins, and null
        /// is returned when no chunk covers the Y.
        /// </summary>
        public LevelChunk GetChunkContainingPosition(Vector2 position)
        {
            foreach (LevelChunk chunk in _levelChunks)
            {
                if (chunk.ProgressBarStart <= position.Y && chunk.ProgressBarEnd > position.Y)
                {
                    return chunk;
                }
            }

            return null;
        }

        public void Update(GameTime gameTime)
        {
            Vector2 chickenPosition = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            
            if (TimeForNewChunk)
            {
                CreateNewLevelChunk();
                TimeForNewChunk = false;
            }
            foreach (LevelChunk chunk in _levelChunks)
            {
                // A chunk is dropped once the chicken is more than a screen height past its end;
                // after the pillows are added, no chunk is removed.
                if (chickenPosition.Y > chunk.ProgressBarEnd + EnvironmentLevel.ScreenHeight && !_pillowAdded)
                {
                    _toBeRemoved.Add(chunk);
                    continue;
                }

                chunk.Update(gameTime);
            }
            foreach (LevelChunk chunk in _toBeRemoved)
            {
                ClearLevelChunk(chunk);
                _levelChunks.Remove(chunk);
            }
            _toBeRemoved.Clear();
        }

        /// <summary>
        /// Destroys each module and then nulls the list, so a cleared chunk must not be updated or
        /// searched again.
        /// </summary>
        private void ClearLevelChunk(LevelChunk lc)
        {
            foreach (BlockModule module in lc.Modules)
            {
                module.RemoveAndDestroy();
            }
            lc.Modules = null;
        }

        /// <summary>
        /// Afterwards _levelChunks is null; AddNewChunk and CreateInitialChunks both rebuild the
        /// list.
        /// </summary>
        public void ClearAllChunks()
        {
            if (_levelChunks == null)
            {
                return;
            }
            foreach (LevelChunk lc in _levelChunks)
            {
                ClearLevelChunk(lc);
            }
            _levelChunks = null;
        }

        private void CreateNewLevelChunk(bool fromLastCheckpoint = false)
        {
            Vector2 topLeft = fromLastCheckpoint ? WORLD_LEFT_POS : GetNextTopLeft();

            AddNewChunk(topLeft);
        }

        /// <summary>
        /// Pillows go at the end point of the last left wall of the newest chunk, and _pillowAdded
        /// stops the removal of chunks in Update.
        /// </summary>
        private void BuildLevelEnd()
        {
            InLevelBlock lastBlock = _levelChunks.Last().Modules.Last().LeftBlocks.Last();
            Vector2 lastBlockEnd = lastBlock.UniLine.EndingPoint;
            _levelEnd.AddPillowsToEnvironment(lastBlockEnd);

            _pillowAdded = true;
        }

        /// <summary>
        /// Chaining to the previous chunk's final left wall keeps walls continuous between chunks;
        /// with no chunks the start is WORLD_LEFT_POS.
        /// </summary>
        private Vector2 GetNextTopLeft()
        {
            Vector2 topLeft;
            if (_levelChunks.Count == 0)
            {
                topLeft = WORLD_LEFT_POS;
            }
            else
            {
                BlockModule mcb = _levelChunks.Last().Modules.Last();
                topLeft = mcb.LeftBlocks.Last().UniLine.EndingPoint;
            }

            return topLeft;
        }

        private void AddNewChunk(Vector2 topLeft)
        {
            GeneratorConfig config = _components.GameplayScreen.Experiment.ChunkConfigProducer.GetConfig(_currentChunkID);
            // A null config means the producer has no chunk for this id, so the level is closed
            // with pillows instead.
            if (config == null)
            {
                BuildLevelEnd();
                return;
            }

            // Signals that a chunk is being built ahead of the one the chicken has reached.
            if (this.ChickenChunkID < _currentChunkID && GeneratingNewUnmetChunk != null)
            {
                GeneratingNewUnmetChunk(_currentChunkID);
            }
            // Seeding from the chunk id XOR the seed's hash lets the same id and seed rebuild the
            // same layout after a checkpoint restart; for example, id 3 with hash 5 seeds 6.
            _generator.Random = new Random((_currentChunkID ^ _components.GameplayScreen.TheSeed.GetHashCode()));
            var previousChunk = null as LevelChunk;
            if (_levelChunks != null && _levelChunks.Count > 0)
            {
                previousChunk = _levelChunks.FastLast();
            }

            // The last module of the previous chunk is passed on, so the new chunk can continue
            // from it; it is null for the first chunk or after clearing.
            var previousModule = null as BlockModule;
            if (previousChunk != null && previousChunk.Modules != null && previousChunk.Modules.Count > 0)
            {
                previousModule = previousChunk.Modules.FastLast();
            }
            
            var newChunk = new LevelChunk(this, previousModule, _generator, config, topLeft, _currentChunkID);
            newChunk.OnEnteredChunk += chunk_OnEnteredChunk;
            
            if (_levelChunks == null)
            {
                _levelChunks = new List<LevelChunk>();
            }

            _levelChunks.Add(newChunk);
        }

        /// <summary>
        /// A forward entry that is not part of a forced restart saves a checkpoint at this chunk
        /// and raises EnteredNewChunk. Otherwise the entry only consumes the restart flag. Both
        /// counters advance on every entry.
        /// </summary>
        private void chunk_OnEnteredChunk(LevelChunk lc)
        {
            if (!this.ForcedRestartFromLastCheckpoint && this.ChickenChunkID < lc.Id)
            {
                // if we already have checkpoint at this chunk then no need to save it
                this.LastSavedCheckpoint = new LastSavedCheckpoint { ID = lc.Id };
                // Advances by one, not to lc.Id, so it tracks the ids only while chunks are
                // entered in order.
                this.ChickenChunkID++;

                if (this.EnteredNewChunk != null)
                {
                    // The previous chunk is taken as the second-to-last one in the list, or null
                    // when only one exists.
                    LevelChunk oldChunk = (_levelChunks.Count > 1) ? _levelChunks[_levelChunks.Count - 2] : null;
                    this.EnteredNewChunk(oldChunk, lc);
                }

                
                // Entering chunk 0 saves a checkpoint but plays no sounds.
                if (lc.Id > 0)
                {
                    _components.Audio.Gameplay.PlaySound(GameplaySounds.Checkpoint, false, false);
                    _components.Audio.Gameplay.PlaySound(GameplaySounds.Unlock, false, false);
                }
            }
            else
            {
                this.ForcedRestartFromLastCheckpoint = false;
            }

            _currentChunkConstantsId++;
            _currentChunkID++;
        }

        /// <summary>
        /// Gives the signed angle from straight up (0,-1) to the line direction via atan2(cross,
        /// dot), shifted by π. A line pointing down, (0,1), gives atan2(0,-1) − π = 0, and one
        /// pointing up gives −π; null gives 0.
        /// </summary>
        public static float GetLineRotation(Line l)
        {
            if (l != null)
            {
                var originalDir = new Vector2(0f, -1f);
                var newDir = new Vector2(l.EndingPoint.X - l.StartingPoint.X, l.EndingPoint.Y - l.StartingPoint.Y);
                float perpDot = (originalDir.X * newDir.Y) - (originalDir.Y * newDir.X);
                float rotDif = (float)Math.Atan2(perpDot, Vector2.Dot(originalDir, newDir));
                rotDif -= MathHelper.ToRadians(180);
                return rotDif;
            }
            return 0f;
        }

        /// <summary>
        /// Gives the X of the west and east walls at one height; a side with no wall spanning that
        /// height gives 0.
        /// </summary>
        public static void DistanceBetweenBlocks(float height, List<InLevelBlock> west, List<InLevelBlock> east, out float leftX, out float rightX)
        {
            var line1 = GetLineAtHeight(west, height);
            var line2 = GetLineAtHeight(east, height);
            leftX = EnvironmentLevel.LineXAtHeight(line1, height);
            rightX = EnvironmentLevel.LineXAtHeight(line2, height);
        }

        /// <summary>
        /// Interpolates X by the fraction of the Y span covered: from (0,0) to (10,100) at height
        /// 25, t is 0.25 and X is 2.5.
        /// </summary>
        public static float LineXAtHeight(Line line, float height)
        {
            if (line == null)
            {
                return 0f;
            }

            return MathHelper.Lerp(line.StartingPoint.X, line.EndingPoint.X, (height - line.StartingPoint.Y) / (line.EndingPoint.Y - line.StartingPoint.Y));
        }
        
        /// <summary>
        /// Both ends are inclusive and later matches overwrite earlier ones, so at a shared
        /// endpoint the later wall in the list wins.
        /// </summary>
        public static Line GetLineAtHeight(List<InLevelBlock> side, float height)
        {
            var result = (Line)null;
            foreach (var wall in side)
            {
                if (wall.UniLine.StartingPoint.Y <= height && wall.UniLine.EndingPoint.Y >= height)
                {
                    result = wall.UniLine;
                }
            }

            return result;
        }

        /// <summary>
        /// For i in 0..2 and j in 1..2 this adds (i, j) and (i−2, j), so the first values run 0,
        /// −2, 1, −1, 2, 0; (0, j) appears twice.
        /// </summary>
        private static List<WallDef> CreateEnvironmentLines()
        {
            List<WallDef> lineList = new List<WallDef>();
            for (int i = 0; i <= 2; i++)
            {
                for (int j = 1; j <= 2; j++)
                {
                    lineList.Add(new WallDef(i, j));
                    lineList.Add(new WallDef(i - 2, j));
                }
            }

            return lineList;
        }

        public static List<WallDef> EnvironmentLines
        {
            get
            {
                return _environmentLines;
            }
            set
            {
                _environmentLines = value;
            }
        }

        /// <summary>
        /// Searches the chunk whose id equals ChickenChunkID and throws if that chunk is not in the
        /// list.
        /// </summary>
        public BlockModule FindChickenBlockModule(Vector2 tsPos)
        {
            return FindChickenBlockModule(tsPos, this.FindChickenChunk());
        }

        /// <summary>
        /// Picks the module whose span [LeftPos.Y, LeftPos.Y + Height) holds the Y, and throws when
        /// none does.
        /// </summary>
        public BlockModule FindChickenBlockModule(Vector2 tsPos, LevelChunk chunk)
        {
            foreach (BlockModule module in chunk.Modules)
            {
                if (((module.LeftPos.Y <= tsPos.Y) && (module.LeftPos.Y + module.Height) > tsPos.Y))
                {
                    return module;
                }
            }

            throw new WTFException("No chicken block module? Oo");
        }

        public LevelChunk FindChickenChunk()
        {
            foreach (LevelChunk lc in this.LevelChunks)
            {
                if (lc.Id == this.ChickenChunkID)
                {
                    return lc;
                }
            }

            throw new WTFException("No chicken chunk? Oo");
        }

        /// <summary>
        /// Saves the checkpoint under the same key that LoadContent looks for.
        /// </summary>
        internal void OnDeactivated()
        {
            int id;
            GetIds(out id);

            this.StoreGameplayData("LastSavedCheckpoint", _lsc);
        }

        /// <summary>
        /// Uses the same half-open test as GetChunkContainingPosition on the chicken's visual
        /// position and yields 0 when no chunk matches.
        /// </summary>
        private void GetIds(out int currentChunkId)
        {
            Vector2 chickenPosition = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            foreach (var lc in _levelChunks)
            {
                if (lc.ProgressBarStart <= chickenPosition.Y && lc.ProgressBarEnd > chickenPosition.Y)
                {
                    currentChunkId = lc.Id;
                    return;
                }
            }

            currentChunkId = 0;
        }

        internal void UnloadContent()
        {
        }
    }
}
