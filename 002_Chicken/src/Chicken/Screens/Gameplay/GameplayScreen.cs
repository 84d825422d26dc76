/*
 * Runs a level of play as a screen. LoadContent builds the physics world, camera, level chunks,
 * test subject, HUD and post-processing effects, restoring seed, experiment and timers from stored
 * gameplay data when it exists. Update advances every part once per frame with a time scaled by
 * SlowDownFactor, and Draw renders the layered scene, optionally through one post-processing
 * effect. Entering a new chunk acts as a checkpoint: it heals, runs the experiment's checkpoint
 * hook and saves state under fixed keys. A death either rebuilds the level from the last saved
 * checkpoint or, with no lives left, ends the run and adds the end-game screen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Box2D.XNA;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Graphics.Postprocessing;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Motions;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chicken.Environment;
using Chicken.Analytics;
using Chicken.Collectibles;
using Chicken.DLCFramework.Chicken;
using Chicken.Effects;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.GhostMode;
using Chicken.Helpers;
using Chicken.HUD;
using Chicken.Motions;
using Chicken.Obstacles;
using Chicken.Obstacles.Factories;
using Chicken.Player;
using Chicken.Score;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.Seeds;
using Chicken.Sounds;
using Chicken.Parameters;
using Chicken.SpecialEffects;
using Chicken.TheCamera;
using Chicken.Textures;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Shell;
using Jalnonor.Games.Common.Graphics.VertexGrids;
#endregion

namespace Chicken.Screens.Gameplay
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class GameplayScreen : GameScreen
    {

        #region Constants

        public const float WORLD_SCALE = 0.03f;
        /// <summary>
        /// Chunk Id from which a trial copy playing an endless experiment is sent back to the main
        /// menu; because the check is &gt;=, reaching the chunk with Id 10 already triggers it.
        /// </summary>
        private const int PointOfNoTrial = 10; // the point (inclusive) of not gettin' back

        #endregion

        #region Public Delegates

        /// <summary>
        /// Raised from EntererdUnmetChunk only when an earlier chunk exists, so oldChunk is never
        /// null for subscribers.
        /// </summary>
        public delegate void EnteredNewUnmetChunkHandler(LevelChunk oldChunk, LevelChunk newChunk);

        public delegate void LevelStateHandler();

        #endregion

        #region Events
        public event EnteredNewUnmetChunkHandler EnteredNewUnmetChunk;

        /// <summary>
        /// LevelStarted fires from OnLevelStarted, LevelStartedFromLastCheckpoint from
        /// RestartFromLastCheckpoint, LevelFinished from TriggerLevelFinished, LevelEnded from
        /// SetEnded and LeverRestarted from RestartFromRunning; each is invoked only when it has
        /// subscribers.
        /// </summary>
        public event LevelStateHandler LevelStarted, LevelStartedFromLastCheckpoint, LevelFinished, LevelEnded, LeverRestarted;

        public event WallHitHandler OnWallHit;

        #endregion

        #region METHODS
        #region Draw & Helpers
        /// <summary>
        /// Nothing but black is drawn until an Update has run UpdateAll after load or a reset,
        /// because both clear paths set _updateCalledFirst back to false. After that the frame is
        /// cleared to TintColor and drawn according to CurrentEffect, and the glass-pane fade is
        /// painted on top while its transition runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Renderer.Clear(Color.Black);

            if (_updateCalledFirst)
            {
                Renderer.Clear(TintColor);

                // Frame time, used only by the grid-based effects to advance their distortion.
                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

                switch (CurrentEffect)
                {
                    case EPostProcessingEffect.None:
                        DrawSceneUnaltered(gameTime);
                        break;                    
                    case EPostProcessingEffect.InvertedColors:
                        {
                            // Texture-based effects draw the whole scene off screen first, then
                            // post-process that texture and stretch it over a fixed 480 by 800
                            // rectangle.
                            Texture2D scene = DrawScene(gameTime);
                            Texture2D withInvertedColors = Renderer.Postprocessing.ApplyEffect(_invertedColors, scene);

                            // It seems the lack of alpha test slows things down quite a lot
                            _components.GraphicsDevice.Clear(Color.Black);

                            Renderer.DefaultSpriteBatch.Begin();
                            Renderer.DefaultSpriteBatch.Draw(withInvertedColors, new Rectangle(0, 0, 480, 800), Color.White);
                            Renderer.DefaultSpriteBatch.End();

                            break;
                        }
                    case EPostProcessingEffect.DrunkEffect:
                        {
                            Texture2D scene = DrawScene(gameTime);

                            // Grid effects reset the distortion grid every frame, so only the
                            // effect applied this frame shapes the result.
                            Renderer.Postprocessing.ResetGrid();
                            Renderer.Postprocessing.SetupFrame(dt, Matrix.Identity);

                            Renderer.Clear(Color.Black);
                            Renderer.Postprocessing.ApplyGridEffect(_drunkEffect);
                        
                            Renderer.Postprocessing.DrawWithGridEffects(scene);
                        // Unlike the shockwaves, the drunk effect never switches itself off; it
                        // stays until CurrentEffect is changed elsewhere.
                        break;
                    }
                case EPostProcessingEffect.DeflectionShockwave:
                    {
                        Texture2D scene = DrawScene(gameTime);

                        Renderer.Postprocessing.ResetGrid();
                        Renderer.Postprocessing.SetupFrame(dt, Matrix.Identity);

                        Renderer.Clear(Color.Black);
                        Renderer.Postprocessing.ApplyGridEffect(_deflectionShockWave);

                        Renderer.Postprocessing.DrawWithGridEffects(scene);

                        // A shockwave is one-shot: once its effect reports it is no longer alive,
                        // drawing falls back to the unaltered scene from the next frame on.
                        if (!DeflectionShockWave.IsAlive)
                            CurrentEffect = EPostProcessingEffect.None;
                        break;
                    }
                case EPostProcessingEffect.EMPShockWave:
                    {
                        Texture2D scene = DrawScene(gameTime);

                        Renderer.Postprocessing.ResetGrid();
                        Renderer.Postprocessing.SetupFrame(dt, Matrix.Identity);

                        Renderer.Clear(Color.Black);
                        Renderer.Postprocessing.ApplyGridEffect(_EMPShockWave);

                        Renderer.Postprocessing.DrawWithGridEffects(scene);

                        if (!EMPShockWave.IsAlive)
                            CurrentEffect = EPostProcessingEffect.None;
                        break;
                    }
                case EPostProcessingEffect.RadialBlur:
                    {                        
                        // The blur centre follows the test subject: its world position is
                        // converted to visual space and shifted by the camera offset, so the
                        // centre sits where the subject appears on screen.
                        _radialBlur.Center = TestSubject.Position.WorldToVisual() - Camera.Position.ToVector2();

                        Texture2D scene = DrawScene(gameTime);
                        Texture2D withRadialBlur = Renderer.Postprocessing.ApplyEffect(_radialBlur, scene);

                        _components.GraphicsDevice.Clear(Color.Black);

                        Renderer.DefaultSpriteBatch.Begin();
                        Renderer.DefaultSpriteBatch.Draw(withRadialBlur, new Rectangle(0, 0, 480, 800), Color.White);
                        Renderer.DefaultSpriteBatch.End();
                        break;
                    }
                case EPostProcessingEffect.Pixelated:
                    {
                        Texture2D scene = DrawScene(gameTime);
                        Texture2D withInvertedColors = Renderer.Postprocessing.ApplyEffect(_pixelate, scene);

                        // It seems the lack of alpha test slows things down quite a lot
                        _components.GraphicsDevice.Clear(Color.Black);

                        Renderer.DefaultSpriteBatch.Begin();
                        Renderer.DefaultSpriteBatch.Draw(withInvertedColors, new Rectangle(0, 0, 480, 800), Color.White);
                        Renderer.DefaultSpriteBatch.End();

                        break;
                    }
                }
            }


            // The fade runs from 1 to 0 over 0.1 s and is restarted by ResetFadeIn on every
            // restart, so each new attempt briefly fades in from black.
            if (!_glassPaneFadeStrength.IsFinished)
            {
                _components.GlassPane.FadeToBlack(_glassPaneFadeStrength.Value);
            }
            
        }

        /// <summary>
        /// Renders the unaltered scene into an off-screen target and returns it, giving the
        /// post-processing branches a texture to work on.
        /// </summary>
        private Texture2D DrawScene(GameTime gameTime)
        {
            Renderer.StartOffScreenDraw(0, Color.Black);
            DrawSceneUnaltered(gameTime);
            return Renderer.EndOffScreenDraw();
        }

        /// <summary>
        /// Layers are drawn back to front and the batches use deferred sorting, so draw order alone
        /// decides what covers what. The first camera batch is closed so the foreground can be
        /// drawn on its own between the two batches, and the last batch uses no camera so splashes
        /// and HUD stay fixed on screen.
        /// </summary>
        private void DrawSceneUnaltered(GameTime gameTime)
        {
            // Starting batch
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera);


            // Background scroller
            BackGroundScroller.Draw(gameTime, BackgroundColor);
            
            // Drawing artefacts (mountain)
            ArtefactHandler.Draw(gameTime);

            // Backgrounds
            if (EnvironmentLevel.LevelChunks != null)
            {
                // Each chunk draws its backdrop before any blocks, so no chunk's background can
                // cover a neighbour's blocks.
                foreach (LevelChunk levelChunk in EnvironmentLevel.LevelChunks)
                {
                    levelChunk.DrawBehindObstacles(gameTime);
                }
            }

            Renderer.EndBatch();

            // Drawing foreground
            ForegroundTriangulator.Draw(BackgroundColor);

            // Starting batch
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera);


            // Blocks 
            if (EnvironmentLevel.LevelChunks != null)
            {
                // Blocks, collectibles and bolts are drawn in three separate passes over all
                // chunks, so every layer of every chunk lies above the layer before it, even where
                // chunks overlap.
                foreach (LevelChunk levelChunk in EnvironmentLevel.LevelChunks)
                {
                    levelChunk.DrawBlocks();
                }

                // Collectibles / Obstacles
                foreach (LevelChunk levelChunk in EnvironmentLevel.LevelChunks)
                {
                    levelChunk.DrawColsAndEdibles(gameTime);
                }

                // Bolztz
                foreach (LevelChunk levelChunk in EnvironmentLevel.LevelChunks)
                {
                    levelChunk.DrawBoltz();
                }
            }

            // Ghost
            GhostBox.Draw(gameTime);
            // Collectible effects meant to sit behind the test subject go before it; the matching
            // front layer is drawn after the obstacles and followers.
            CollectibleEffectManager.DrawBehindChicken(gameTime);
            
            // Chicken
            AnimationsRenderer.DrawBefore("chicken_subject");
            // Animation clips attached to the subject are drawn just before and just after it, so
            // they can wrap around it.
            TestSubject.Draw(gameTime);
            Experiment.DrawAfterTestSubject(gameTime);
            AnimationsRenderer.DrawAfter("chicken_subject");

            // In front obstacles
            DrawInFrontObstacles(gameTime);

            // follower ( ex. spikeBall )
            DrawRandomComponents(gameTime);


            // pillow
            if (EnvironmentLevel.PillowAdded)
                EnvironmentLevel.LevelEnd.Draw(gameTime);
            

            // Drawn after the finish pillow and in-front obstacles, so collectible effects over
            // the subject cover everything in the level.
            CollectibleEffectManager.DrawOverChicken(gameTime);

            // Special effects
            SpecialEffectsHandler.Draw(gameTime);

            //drawing bloom animations
            FrameBasedAnimationsRenderer.Draw(gameTime);
            // Terminating batch
            Renderer.EndBatch();

            // Bloom draws different things
            SpecialEffectsHandler.DrawNoSpriteBatch(gameTime);

            // Starting new batch without camera influence
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Jalnonor.Games.Common.Rendering.Camera.NoCamera);

            // Misc
            DrawNoCamera(gameTime);

            // Terminating batch
            Renderer.EndBatch();
        }

        /// <summary>
        /// Second obstacle pass, run after the test subject so these obstacles cover it; it assumes
        /// LevelChunks is not null.
        /// </summary>
        private void DrawInFrontObstacles(GameTime gameTime)
        {
            foreach (LevelChunk levelChunk in EnvironmentLevel.LevelChunks)
            {
                levelChunk.DrawInFrontObstacles(gameTime);
            }
        }

        /// <summary>
        /// Everything here is drawn in screen coordinates, in order checkpoint markers, hints,
        /// splashes, collectible overlays, HUD and floating event strings, so later items cover
        /// earlier ones.
        /// </summary>
        private void DrawNoCamera(GameTime gameTime)
        {
            // Checkpoint markers
            Experiment.Draw(gameTime);

            // Popup hints
            DelayedEffectManager.Draw(gameTime);

            // Message splash
            MessageSplash.Draw(gameTime);
            
            // Unlocked thingie splash
            UnlockThingie.Draw(gameTime);

            // Collectible info splash
            CollectedSplash.Draw(gameTime);

            CollectibleEffectManager.DrawNoCamera(gameTime);

            // Hud
            FallingHud.Draw(gameTime);

            EventStringsRenderer.Draw();
        }
        /// <summary>
        /// Gives every random component (followers and the like) a chance to draw in the camera
        /// batch, after the in-front obstacles.
        /// </summary>
        private void DrawRandomComponents(GameTime time)
        {
            foreach (IComponent comp in RandomComponents)
                comp.DrawBehind(time);
        }
        #endregion
        #region Update & Helpers
        #region Update Overload

        /// <summary>
        /// Audio state sounds pause whenever another screen covers or has focus. Restoring from
        /// stored state is handled once, on the first Update after LoadContent found saved data.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _glassPaneFadeStrength.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            // Manage audio. Set volume to 0 if under another screen
            if (coveredByOtherScreen || otherScreenHasFocus)
            {
                _components.Audio.States.Pause();
            }
            else
            {
                _components.Audio.States.Resume();
            }

            bool isUpdateDone = false;
            // After a restore the pause screen is opened only when nothing but loading screens
            // sits above this one; one UpdateAll is run here, and isUpdateDone keeps the normal
            // path below from running a second one in the same frame.
            if (_isTombstoned)
            {
                var shouldPause = ShouldOpenPause();

                if(shouldPause)
                {
                    OpenPauseScreen();
                }

                _isTombstoned = false;   
                

                if (!_updateCalledFirst)
                {
                    isUpdateDone = true;
                    _updateCalledFirst = true;
                    UpdateAll(gameTime);
                }
            }

            // Detects the game switching from active to inactive while this screen is in front,
            // and pauses on that edge only, since _wasGameActive is refreshed every frame.
            if (_wasGameActive && !_components.Game.IsActive && !otherScreenHasFocus && !coveredByOtherScreen)
            {
                OpenPauseScreen();
            }

            _wasGameActive = _components.Game.IsActive;

            // Full simulation runs only while this screen is active and the game isn't paused, so
            // nothing moves behind the pause screen.
            if (IsActive && !isUpdateDone && !_components.IsPaused) // we only update if the other screens don't have the focus in front
            {
                if (!_updateCalledFirst)
                {
                    _updateCalledFirst = true;
                }

                UpdateAll(gameTime);
            }
        }

        /// <summary>
        /// Returns true only if this screen is in the manager's list and every screen above it is a
        /// LogoLoadingScreen; with no screen above it the second loop never runs and the result is
        /// true. For example, [menu, gameplay, loading] gives true, while [gameplay, pause] gives
        /// false.
        /// </summary>
        private bool ShouldOpenPause()
        {
            var screens = ScreenManager.GetScreens();
            var index = -1;

            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] == this)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                return false;
            }

            for (int i = index + 1; i < screens.Length; i++)
            {
                if (!(screens[i] is LogoLoadingScreen))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Advances the slow-motion transition, then every subsystem once, with most of them on a
        /// time scaled by SlowDownFactor. Physics is stepped before wall contacts are read, and the
        /// death check follows the test subject's update so a finished death animation is handled
        /// in the same frame.
        /// </summary>
        private void UpdateAll(GameTime gameTime)
        {
            // The transition is built from 1.0 towards 5; when it finishes away from 1 it is
            // reversed to ease back, and when it finishes at exactly 1 the slow motion ends.
            if (_isChunkSlowMotion)
            {
                _slowMotionTransition.Update(gameTime);
                SlowDownFactor = _slowMotionTransition.Value;

                if (_slowMotionTransition.IsFinished)
                {
                    if (_slowMotionTransition.Value == 1.0f)
                    {
                        _isChunkSlowMotion = false;
                    }
                    else
                    {
                        _slowMotionTransition.Reverse();
                    }
                }
            }

            UnlockThingie.Update(gameTime);
            MessageSplash.Update(gameTime);
            PlayTime += gameTime.ElapsedGameTime;


            // Time used only by the extra-effects
            var simulatedTime = gameTime;

            // Elapsed time is divided by the combined slow-down factor: with a factor of 2 a
            // 166,667-tick frame counts as 83,333 ticks, so simulated play time grows at half
            // speed.
            PlayTimeSimulated += new TimeSpan((int)(gameTime.ElapsedGameTime.Ticks / (SlowDownFactor)));

            // The shorter simulated frame is handed to physics, animations and level updates,
            // while TotalGameTime is kept unchanged.
            if (SlowDownFactor != 0)
                simulatedTime = new GameTime(gameTime.TotalGameTime, new TimeSpan((int)(gameTime.ElapsedGameTime.Ticks / (SlowDownFactor))));



            this.FrameBasedAnimationsRenderer.Update(simulatedTime);
            DelayedEffectManager.Update(simulatedTime);
            FallingHud.Update(gameTime, simulatedTime);
            GhostBox.Update(simulatedTime);

            UpdateBox2DWorld(simulatedTime);

            SetLastWallHit();

            AnimationsRenderer.Update((float)simulatedTime.ElapsedGameTime.TotalSeconds);
            AnimationsHelper.Update((float)simulatedTime.ElapsedGameTime.TotalSeconds);

            // A subject flagged to ignore slow-down, and the camera following it, move at real
            // speed while the rest of the world runs slowed.
            _camera.Update(TestSubject.IgnoreSlowDownFactor ? gameTime : simulatedTime);
            EnvironmentLevel.Update(simulatedTime);
            CollectibleEffectManager.Update(simulatedTime);
            ScoreKeeper.Update(simulatedTime);

            CollectedSplash.Update(simulatedTime);

            ForegroundTriangulator.Update();
            BackGroundScroller.Update(simulatedTime);
            ArtefactHandler.Update(simulatedTime);
            TestSubject.Update(TestSubject.IgnoreSlowDownFactor ? gameTime : simulatedTime);
            UpdateRandomComponents(simulatedTime);

            Experiment.Update(simulatedTime);

            // Death is acted on only after the subject has finished its death animation, not when
            // it is first hit.
            if (TestSubject.FinishedRunningDeathAnimation)
            {
                OnChickenDeath();
            }

            SpecialEffectsHandler.Update(gameTime);

            UpdateSoundEngineListener();

            EventStringsRenderer.Update((float)simulatedTime.ElapsedGameTime.TotalSeconds);

            if (EnvironmentLevel.LevelEnd != null)
                EnvironmentLevel.LevelEnd.Update(gameTime);
                       
        }
        #region Helpers
        /// <summary>
        /// Iterates a copy, so a component may add or remove entries of RandomComponents during its
        /// own Update without breaking the enumeration; the copy list is reused to avoid allocating
        /// every frame.
        /// </summary>
        private void UpdateRandomComponents(GameTime time)
        {
            _tempComponentsList.Clear();

            foreach (IComponent comp in RandomComponents)
            {
                _tempComponentsList.Add(comp);
            }

            foreach (IComponent comp in _tempComponentsList)
                comp.Update(time);

        }

        /// <summary>
        /// Places the audio listener at the subject's visual position and gives it the subject
        /// body's velocity, with orientation from the camera view, so positional sounds are heard
        /// relative to the subject.
        /// </summary>
        private void UpdateSoundEngineListener()
        {
            AudioListener listener = _components.Audio.Gameplay.Listener;

            listener.Position = new Vector3(TestSubject.Position.WorldToVisual(), 0);
            listener.Velocity = new Vector3(TestSubject.Snowman.Body.GetLinearVelocity(), 0);
            listener.Up = GameComponents.Instance.Camera.ViewMatrix.Up;
            listener.Forward = GameComponents.Instance.Camera.ViewMatrix.Forward;
        }

        /// <summary>
        /// Queued bodies and joints are destroyed before the step rather than from inside
        /// callbacks; the step is skipped when the world has no bodies and uses 8 velocity and 4
        /// position iterations.
        /// </summary>
        private void UpdateBox2DWorld(GameTime time)
        {
            RemoveBox2DObjects();
            if (World.BodyCount > 0)
                World.Step((float)time.ElapsedGameTime.TotalSeconds, 8, 4);
        }

        /// <summary>
        /// Joints are destroyed before bodies, because destroying a body in Box2D also removes its
        /// joints; null entries are skipped, and both queues are emptied afterwards.
        /// </summary>
        private void RemoveBox2DObjects()
        {
            foreach (var joint in JointsToBeRemoved)
            {
                if (joint != null)
                    World.DestroyJoint(joint);
            }

            foreach (var body in BodiesToBeRemoved)
            {
                if (body != null)
                    World.DestroyBody(body);
            }

            JointsToBeRemoved.Clear();
            BodiesToBeRemoved.Clear();
        }

        /// <summary>
        /// Collects every level block the subject's body touches this frame and stores the one
        /// whose line starts at the largest Y as LastWallHit, or null when there are none.
        /// </summary>
        private void SetLastWallHit()
        {
            _wallsHit.Clear();
            var chickenBody = TestSubject.Snowman.Body;

            for (var edge = chickenBody.GetContactList(); edge != null; edge = edge.Next)
            {
                var contact = edge.Contact;
                Manifold manifold;
                contact.GetManifold(out manifold);

                // Contacts with no manifold points only have overlapping bounding boxes and are
                // not real touches, so they are ignored.
                if (manifold._pointCount <= 0)
                {
                    continue;
                }

                var bodyA = contact.GetFixtureA().GetBody();
                var bodyB = contact.GetFixtureB().GetBody();

                // The subject can be either fixture of the contact, so both orders are checked;
                // only bodies whose user data is an InLevelBlock count as walls.
                if (bodyA == chickenBody && bodyB.GetUserData() is InLevelBlock)
                {
                    _wallsHit.Add((InLevelBlock)bodyB.GetUserData());
                }
                else if (bodyB == chickenBody && bodyA.GetUserData() is InLevelBlock)
                {
                    _wallsHit.Add((InLevelBlock)bodyA.GetUserData());
                }
            }

            if (_wallsHit.Count == 0)
            {
                EnvironmentLevel.LastWallHit = null;
                return;
            }

            // Linear scan for the largest starting Y; on ties the block found first is kept. For
            // example, starting Ys of 120, 300 and 300 select the first block at 300.
            var max = _wallsHit[0];
            for (int i = 1; i < _wallsHit.Count; ++i)
            {
                var ilb = _wallsHit[i];
                if (ilb.UniLine.StartingPoint.Y > max.UniLine.StartingPoint.Y)
                {
                    max = ilb;
                }
            }

            EnvironmentLevel.LastWallHit = max;
        }

        /// <summary>
        /// Handler for EnvironmentLevel.EnteredNewChunk, attached in CreateNewEnvironment. The
        /// trial limit loads the main menu and offers the marketplace behind the Yes button; the
        /// checkpoint work below still runs for this chunk.
        /// </summary>
        private void EnvironmentLevel_EnteredNewChunk(LevelChunk oldChunk, LevelChunk newChunk)
        {
            if (newChunk.Id >= PointOfNoTrial && _components.IsTrial &&
                Laboratory.IsEndless(Experiment.Name))
            {
                GameplayOverlayScreen.LoadMainMenu(() =>
                {
                    MessageBoxScreen.Show(
                        Strings.TrialModeEndlessLimit,
                        Strings.BuyTheGameTitle,
                        "PigIcon",
                        "BtnCancel", "BtnOkay",
                        Strings.No.ToUpper(),
                        Strings.Yes.ToUpper(),
                        (() =>
                        {
                            Guide.ShowMarketplace(PlayerIndex.One);
                        }),
                        null);
                });
            }


            // A null oldChunk marks the first chunk of a run, which is not treated as a
            // checkpoint.
            if (oldChunk != null)
            {
                EntererdUnmetChunk(oldChunk, newChunk);
            }
        }

        /// <summary>
        /// Checkpoint handling, in order: optional extra life with a "+1L" label, HUD update,
        /// healing, removal of followers, experiment hook and ghost bookkeeping. Only then is state
        /// saved, so the save already holds the post-checkpoint values.
        /// </summary>
        private void EntererdUnmetChunk(LevelChunk oldChunk, LevelChunk newChunk)
        {
            if (Experiment.GivesLifeAtCheckpoint)
            {
                TestSubject.NumberOfLives++;

                Vector2 pos = Camera.WorldToScreen(TestSubject.Position.WorldToVisual());
                EventStringsRenderer.AddString("+1L", pos);
            }

            FallingHud.EnteredNewUnmetChunk(newChunk);
            HealChicken();
            RemoveChickenFollowers();
            Experiment.OnCheckpoint();

            // The ghost position passed in sits 45 units left of the new chunk's top-left corner.
            GhostBox.EnteredNewChunk(oldChunk, newChunk, PlayTimeSimulated,
                                     newChunk.TopLeft - new Vector2(45, 0));

            SaveGameplayState();

            if (EnteredNewUnmetChunk != null && oldChunk != null)
            {
                EnteredNewUnmetChunk(oldChunk, newChunk);
            }
        }

        /// <summary>
        /// Resets collectible effects whose multiplier differs from 1; when the experiment allows
        /// healing it also plays the heal animation, and otherwise endless effects are kept as
        /// well.
        /// </summary>
        public void HealChicken()
        {
            if (Experiment.CanHealChickenAtCheckpoint)
            {
                TriggerHealAnimation();
                CollectibleEffectManager.Reset(ace => ace.Effect.Multiplier != 1);
            }
            else
            {
                // Some effects with multiplier 1 are endless. We do not wanna reset those
                CollectibleEffectManager.Reset(ace => ace.Effect.Multiplier != 1 && !ace.IsEndless);
            }
        }

        /// <summary>
        /// Plays the heal clip and attaches it to the subject with no offset, so it moves along
        /// with it.
        /// </summary>
        public void TriggerHealAnimation()
        {
            var hpPlus = AnimationsRenderer.AddActiveClip("heal", Vector2.Zero, false, GameplaySpriteSheet,
                "heal_plus", false);
            AnimationsHelper.StickToSubject(hpPlus, Vector2.Zero, "heal");
        }

        /// <summary>
        /// Snapshots the followers first, so RandomComponents can be modified while each one stops
        /// following, is destroyed and is removed.
        /// </summary>
        public void RemoveChickenFollowers()
        {
            var followers = new List<IFollower>();
            foreach (var follower in RandomComponents.OfType<IFollower>())
            {
                followers.Add(follower);
            }

            foreach (var follower in followers)
            {
                follower.StopFollowing();
                follower.RemoveAndDestroy();
                RandomComponents.Remove((IComponent)follower);
            }
        }


        /// <summary>
        /// Starts only when the combined slow-down factor is exactly 1, so it never starts over
        /// another active slow-down or over a running slow motion.
        /// </summary>
        public void BeginSlowMotion()
        {
            if (SlowDownFactor == 1.0f)
            {
                _slowMotionTransition = new Transition1D(1.0f, 5f, TimeSpan.FromSeconds(0.75), 1);
                _isChunkSlowMotion = true;
            }
        }

        #region Level Ending


        /// <summary>
        /// Counts the death and records the killer, then restarts from the last saved checkpoint
        /// while lives remain, or ends the run when the count has reached zero.
        /// </summary>
        public void OnChickenDeath()
        {
            ScoreKeeper.DeathsNb++;
            DeathStatsTracker.UpdateDeathStats(TestSubject.Murderer);

            Experiment.OnDeath();

            if (TestSubject.NumberOfLives > 0)
            {
                RestartFromLastCheckpoint(EnvironmentLevel.LastSavedCheckpoint);
                Experiment.OnRestartFromLastCheckpoint();
            }
            else
            {
                Experiment.OnFinalDeath();
                SetEnded();
            }
        }
        #endregion

        #endregion

        #endregion
        #region HandleInput
        /// <summary>
        /// Input goes to the base screen first, then to hints, HUD and experiment, in that order.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            DelayedEffectManager.HandleInput(input);
            FallingHud.HandleInput(input);
            Experiment.HandleInput(input);
        }


        protected override void HandleBackButton()
        {
            OpenPauseScreen();
        }
        #endregion
        #region System Events

        /// <summary>
        /// Idle detection is disabled while playing so the phone doesn't lock during play, and
        /// re-enabled on focus loss; ghost tracking is switched on and off alongside it.
        /// </summary>
        public override void OnGainedFocus()
        {
            base.OnGainedFocus();

            GameComponents.Instance.Audio.Soundtrack.Resume();

            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;

            GhostBox.Tracking = true;
        }

        public override void OnLostFocus()
        {
            base.OnLostFocus();

            GameComponents.Instance.Audio.Soundtrack.Pause();
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;

            GhostBox.Tracking = false;
        }

        /// <summary>
        /// The stored gameplay state is cleared here, so a removed screen can't be restored later;
        /// the gameplay and state sound sets are cleared with it.
        /// </summary>
        public override void OnRemoving()
        {
            base.OnRemoving();
            ClearSavedState();

            _components.Audio.Gameplay.Clear();
            _components.Audio.States.Clear();
        }

        /// <summary>
        /// After a process resume the pause screen is opened only if this screen is on top of the
        /// stack.
        /// </summary>
        public override void UndeadProcessResume()
        {
            base.UndeadProcessResume();
                        
            if (ScreenManager.GetScreens().Last() == this)
                OpenPauseScreen(); // This is tombstoning         
        }

        #endregion
        #region Saving game state
        public override void OnDeactivated()
        {            
            _components.Audio.OnDeactivated();
            GhostBox.OnDeactivated();
        }

        /// <summary>
        /// Stores the values LoadContent reads back when restoring, under the same keys, so the key
        /// strings on both sides must match. SaveStateIsHappeningRightNow stays true for the whole
        /// save, letting the code called here tell a checkpoint save apart.
        /// </summary>
        private void SaveGameplayState()
        {
            SaveStateIsHappeningRightNow = true;
            Experiment.OnDeactivated();

            this.StoreGameplayData("ExperimentName", Experiment.Name);
            this.StoreGameplayData("TheSeed", TheSeed);
            // Both timers are stored as raw ticks and rebuilt with the TimeSpan tick constructor.
            this.StoreGameplayData("PlayTimeTicks", PlayTime.Ticks);
            this.StoreGameplayData("PlayTimeNoSlowTimeTicks", PlayTimeSimulated.Ticks);
            this.StoreGameplayData("NumberOfLives", TestSubject.NumberOfLives);

            DelayedEffectManager.OnDeactivated();
            ScoreKeeper.OnDeactivated();
            EnvironmentLevel.OnDeactivated();
            ForegroundTriangulator.OnDeactivated();
            FallingHud.OnDeactivated();

            _expFactory.OnDeactivated();
            SaveStateIsHappeningRightNow = false;
        }
        /// <summary>
        /// Inserts the experiment's pause screen as a modal popup directly above this screen unless
        /// it is already in the manager, and pauses gameplay and state sounds in either case.
        /// </summary>
        public void OpenPauseScreen()
        {
            var manager = GameComponents.Instance.ScreenManager;
            var comp = GameComponents.Instance;
            var pauseScreen = comp.GameplayScreensGroup[Experiment.PauseID];

            if (manager.ScreenIndex(pauseScreen) == -1)
            {
                int index = manager.ScreenIndex(this);
                manager.InsertScreen(pauseScreen, index + 1, isModalScreen: true, isPopup: true);
            }

            GameComponents.Instance.Audio.Gameplay.Pause();
            GameComponents.Instance.Audio.States.Pause();
        }

        /// <summary>
        /// Counterpart of OpenPauseScreen, resuming only the two sound sets that it paused.
        /// </summary>
        public void StopPause()
        {
            GameComponents.Instance.Audio.Gameplay.Resume();
            GameComponents.Instance.Audio.States.Resume();
        }
        #endregion

        #region State Machine Handler

        /// <summary>
        /// Ends the run. The lives are stored and LevelEnded fires before runtime data is cleaned
        /// up and the level is cleared, so listeners still see a live level; the end-game screen
        /// and any unlock message boxes are added afterwards.
        /// </summary>
        public void SetEnded()
        {
            Experiment.TrackEndedExperiment();

            this.StoreGameplayData("NumberOfLives", TestSubject.NumberOfLives);

            if (LevelEnded != null)
                LevelEnded();

            Experiment.LaboratoryRuntimeData.Cleanup(this);
            Experiment.OnDeactivated();
            RunningToEnded();
            ScreenManager.AddScreen(ScreenGroup[Experiment.EndGameId]);

            if (_components.HasNewUnlockLabMessage)
            {
                _components.UserTemplate.ShowUnlockLabMessageBox();
            }

            if (_components.HasNewUnlockEndlessMessage)
            {
                _components.UserTemplate.ShowEndlessUnlockedMessageBox();
            }
        }

        /// <summary>
        /// Finishing runs the experiment's finish hook and LevelFinished before the shared end
        /// sequence in SetEnded.
        /// </summary>
        public void OnLevelFinished()
        {
            Experiment.OnFinished();
            TriggerLevelFinished();

            SetEnded();
        }

        public void TriggerLevelFinished()
        {
            if (LevelFinished != null)
                LevelFinished();
        }

        /// <summary>
        /// Collects death stats before the level is torn down, then clears per-attempt state and
        /// per-run state.
        /// </summary>
        public void RunningToEnded()
        {
            _components.AnalyticsTracker.CollectDeathStats();

            ClearStuffAfterDeath();
            ClearStuffOnEnded();
        }

        /// <summary>
        /// PlayTimeBuffered keeps the finished run's play time after PlayTime is set to zero.
        /// </summary>
        private void ClearStuffOnEnded()
        {
            _updateCalledFirst = false;
            PlayTimeBuffered = PlayTime;
            PlayTime = new TimeSpan(0);
            PlayTimeSimulated = new TimeSpan(0);
            ArtefactHandler.Clear();

            EventStringsRenderer.Clear();
            GhostBox.Reset();
        }

        /// <summary>
        /// Tears down everything tied to the current attempt. _updateCalledFirst is reset so Draw
        /// shows only black until the next Update.
        /// </summary>
        private void ClearStuffAfterDeath()
        {
            AnimationsHelper.ClearAllClips();
            ArtefactHandler.Clear();
            _updateCalledFirst = false;
            ForegroundTriangulator.ReachedEnd = false;

            foreach (var comp in RandomComponents)
                comp.RemoveAndDestroy();

            RandomComponents.Clear();

            // Don't reset the scale - I wanna that effect over the level transition (QA Feb 2013)
            ScaleModifierEffect.DoNotResetScale = true;
            CollectibleEffectManager.Reset();
            ScaleModifierEffect.DoNotResetScale = false;
            CollectedSplash.StopSplash();

            var bodies = _components.GameplayScreen.BodiesToBeRemoved;

            // The subject's body is queued for removal only when the subject isn't dead, and the
            // queue is flushed right after the chunks are cleared instead of waiting for the next
            // physics step.
            var ts = _components.GameplayScreen.TestSubject;
            if (!ts.IsDead) bodies.Add(ts.Snowman.Body);

            EnvironmentLevel.ClearAllChunks();
            RemoveBox2DObjects();
            TestSubject.Reset();
            BackGroundScroller.Reset();
            GameComponents.Instance.GameplayScreen.EnvironmentLevel.LastWallHit = null;
            GameplayParameters.ClearAll();
            SpecialEffectsHandler.Reset();
            foreach (var of in Experiment.ChunkConfigProducer.ObstacleFactories.Values)
            {
                of.Reset();
            }
        }

        /// <summary>
        /// Builds a fresh run from the ended state. A new EnvironmentLevel must exist and create
        /// its initial chunks before the HUD reads LevelChunks[0], and the ghost's reference time
        /// is taken from the zeroed simulated play time.
        /// </summary>
        public void RunningFromEnded()
        {
            ClearSavedState();
            StartPosition = Vector2.Zero;
            _camera.Position = Vector3.Zero;
            BackGroundScroller.Reset();
            ScoreKeeper.Reset();
            ForegroundTriangulator.InitData();
            DelayedEffectManager.Reset();
            // Start position is given in visual coordinates and converted to world space.
            TestSubject.Position = new Vector2(240, 30).VisualToWorld();
            TestSubject.NumberOfLives = TestSubject.InitialLives;
            CreateNewEnvironment();
            EnvironmentLevel.CreateInitialChunks();
            FallingHud.Reset();
            FallingHud.EnteredNewUnmetChunk(EnvironmentLevel.LevelChunks[0]);
            Experiment.RestartExperiment();
            Experiment.LaboratoryRuntimeData.Init(this);

            GhostBox.ReferenceTime = PlayTimeSimulated;
            GhostBox.LastCheckpointPosition = Vector2.Zero;
            GhostBox.Tracker.SnapshotAll();
            SaveGameplayState();
            OnLevelStarted();
        }

        /// <summary>
        /// Each new level gets the chunk-entry handler attached, so checkpoints keep working after
        /// a restart.
        /// </summary>
        private void CreateNewEnvironment()
        {
            EnvironmentLevel = new EnvironmentLevel();
            EnvironmentLevel.EnteredNewChunk += EnvironmentLevel_EnteredNewChunk;
        }

        private void ClearSavedState()
        {
            GameComponents.Instance.GameplayState.Clear();
        }

        /// <summary>
        /// Returns the subject's progress through its chunk's progress bar. For example, with a bar
        /// from Y 100 to 900 and the subject at Y 500, (500-100)/(900-100) gives 0.5. Lerp from 0
        /// to 1 returns the ratio itself, and outside any chunk the result is 1.
        /// </summary>
        private float GetFractionOfChunkCompleted()
        {
            Vector2 chickenPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            LevelChunk chunk = EnvironmentLevel.GetChunkContainingPosition(chickenPos);

            if (chunk == null)
            {
                return 1f;
            }

            float fraction = MathHelper.Lerp(0, 1, (chickenPos.Y - chunk.ProgressBarStart) / (chunk.ProgressBarEnd - chunk.ProgressBarStart));
            return fraction;
        }

        /// <summary>
        /// Rebuilds the level from a saved checkpoint with the subject falling again from the top.
        /// During a restore the HUD death notice and the save are skipped, and the ghost is told
        /// whether this is a restore.
        /// </summary>
        public void RestartFromLastCheckpoint(LastSavedCheckpoint lsc)
        {
            if (!_isTombstoned)
                FallingHud.ChickenJustDied(GetFractionOfChunkCompleted());

            ResetFadeIn();
            ClearStuffAfterDeath();
            StartPosition = Vector2.Zero;


            TestSubject.Position = new Vector2(240, 30).VisualToWorld();
            TestSubject.EnterState(EStateType.NeutralFalling);

            _camera.Position = Vector3.Zero;
        
            ForegroundTriangulator.InitData();
            ArtefactHandler.Clear();
            // The initial chunks are rebuilt from the checkpoint data, and the HUD re-enters the
            // first of them, so at least one chunk must exist.
            EnvironmentLevel.CreateInitialChunks(lsc);
            FallingHud.ReEnteredChunk(EnvironmentLevel.LevelChunks[0]);

            if (!_isTombstoned)
                SaveGameplayState();

            if (LevelStartedFromLastCheckpoint != null)
                LevelStartedFromLastCheckpoint();

            GhostBox.LastCheckpointPosition = Vector2.Zero;
            GhostBox.RestartedFromLastCheckpoint(PlayTimeSimulated, _isTombstoned);
        }

        /// <summary>
        /// Full restart: the event fires first, then the same teardown and rebuild used by ending
        /// and starting a run.
        /// </summary>
        public void RestartFromRunning()
        {
            if (LeverRestarted != null)
                LeverRestarted();

            ResetFadeIn();
            RunningToEnded();
            RunningFromEnded();
        }



        private void ResetFadeIn()
        {
            _glassPaneFadeStrength.Reinitialize();
        }

        private void OnLevelStarted()
        {
            if (LevelStarted != null)
                LevelStarted();
        }

        /// <summary>
        /// The soundtrack is picked by the laboratory name and passed true, which presumably loops
        /// it; it starts once per LoadContent.
        /// </summary>
        private void StartMusic()
        {
            GameComponents.Instance.Audio.Soundtrack.LoadAndPlay(
                GameComponents.Instance.CurrentContentManager, Experiment.LaboratoryRuntimeData.Name.ToString(), true);
        }

        #endregion
        #region GameTexture, constructor, loadContent, unloadContent

        /// <summary>
        /// Screen transitions take zero time, and the fade transition runs from 1 to 0 over 0.1 s.
        /// </summary>
        public GameplayScreen(ScreenGroupBase group)
            : base(group, false)
        {
            TransitionOnTime = new TimeSpan(0);
            TransitionOffTime = new TimeSpan(0);
            _glassPaneFadeStrength = new Transition1D(1.0f, 0.0f, TimeSpan.FromSeconds(0.1));
            ResetFadeIn();
            _updateCalledFirst = false;
        }


        /// <summary>
        /// Must be called before LoadContent when no state is stored, since LoadContent creates the
        /// experiment from this factory.
        /// </summary>
        public void SetExperimentData(ExperimentFactory factory, Seed seed, bool record = false)
        {
            _recordChallenge = record;

            _expFactory = factory;
            _seed = seed;
        }


        /// <summary>
        /// Each "%" in the experiment's sheet names is replaced with the laboratory name. The
        /// collection holds the experiment sheets, then the skin sheet (a fixed skin for
        /// EExperiment.Demo1, otherwise the user's selected one), then the common gameplay sheet.
        /// </summary>
        private static ISpriteSheet LoadSpriteSheet(Experiment exp)
        {
            var result = new List<SpriteSheet>();
            var name = exp.LaboratoryRuntimeData.Name.ToString();
            foreach (var s in exp.SpriteSheets)
            {
                var ss = new SpriteSheet(); 
                ss.LoadContent(s.Replace("%", name));
                result.Add(ss);
            }

            var chickenSkin = new SkinRetriever();
            var skinId = exp.Name == EExperiment.Demo1
                            ? CCFDLCConstants.AquariumSkinId
                            : GameComponents.Instance.UserTemplate.SelectedSkin.Id;

            var skinssheet = chickenSkin.GetChickenSkin(skinId);

            result.Add(skinssheet);

            {
                var values = new SpriteSheet();
                values.LoadContent("SpriteSheets/GameplayCommon");
                result.Add(values);
            }

            return new SpriteSheetCollection(result.ToArray());
        }

        /// <summary>
        /// Returns early without an experiment, because the gameplay sound list depends on the
        /// laboratory name.
        /// </summary>
        public void LoadSounds()
        {
            if (Experiment == null) return;

            _components.Audio.Gameplay.LoadSounds(ScreenGroup.Content,
                SoundConstants.GetGameplaySounds(Experiment.LaboratoryRuntimeData.Name));

            _components.Audio.States.LoadSounds(ScreenGroup.Content, SoundConstants.AllStateSounds);
        }

        /// <summary>
        /// Order matters throughout. Shared components must exist first, stored values must be read
        /// before the experiment is created, the level and subject must exist before the HUD and
        /// camera setup, and a restore must rebuild from the checkpoint before lives are put back.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            LoadTombstoneObliviousStuff();
            // Stored state counts as present when a seed was saved.
            _isTombstoned = this.HasTombstonedData("TheSeed");

            AnimationsRenderer = new AnimationsRenderer();
            AnimationsHelper = new GameplayAnimationsHelper();

            this.FrameBasedAnimationsRenderer = new FrameBasedAnimationsRenderer();
            UseObstaclesRenderTarget = false;
            RandomComponents = new List<IComponent>();

            BackgroundColor = new ValueStack<ValueItemId, Color>(Color.White);
            EventStringsRenderer = new EventStringsRenderer(GameComponents.Instance.Fonts[EFont.BonusScoreFont],
                                                            ScreenGroup.Content.Load<Motion>("Motions\\to"),
                                                            Color.DarkBlue);


            ObstacleFixtureCache = new ObstacleFixtureCache();
            // The slow-down stack starts at 1 and multiplies stacked values, so factors of 2 and 3
            // combine to 6.
            SlowDownFactor = new ValueStack<ValueItemId, float>(1.0f, (x, y) => x * y);


            if (_isTombstoned)
            {
                var expName = this.GetTombstoned<EExperiment>("ExperimentName", true);
                _seed = this.GetTombstoned<Seed>("TheSeed", true);

                // On restore the factory comes from the campaign by the stored experiment name,
                // replacing any set through SetExperimentData.
                _expFactory = _components.Campaign.TryGetFactory(expName);
                _expFactory.OnActivated();

                PlayTime = new TimeSpan(this.GetTombstoned<long>("PlayTimeTicks", true));
                PlayTimeSimulated = new TimeSpan(this.GetTombstoned<long>("PlayTimeNoSlowTimeTicks", true));
            }

            ScoreKeeper = new ScoreKeeper();
            ScoreKeeper.OnActivated(1);
            Experiment = _expFactory.CreateExperiment();


            GameplaySpriteSheet = LoadSpriteSheet(Experiment);

            SpecialEffectsHandler = new SpecialEffectsHandler();
            SpecialEffectsHandler.LoadContent(Experiment.LaboratoryRuntimeData.Name, GameplaySpriteSheet);


            // used for initial data
            Experiment.LaboratoryRuntimeData.Init(this);

            // Other content? Call after initial data, to avoid null pointer exception. (The IsometricRunner depends on the runtime data)
            Experiment.LoadContent(GameplaySpriteSheet);


            EffectsContainer = new EffectsContainer(Experiment);
            UnlockThingie = new UnlockedThingieSplash();
            MessageSplash = new MessageSplash();

            // Textures load after EffectsContainer and Experiment exist, because both are iterated
            // there.
            LoadTextures();
            LoadSounds();

            CollectedSplash = new CollectedSplash();
            ArtefactHandler = new ArtefactHandler();
            ArtefactHandler.LoadContent(ScreenGroup.Content, new List<EArtefact> { EArtefact.FinishLine },
                                        GameplaySpriteSheet);
            InLevelBlock.InitBoltzXOrigin();


            // The level must exist before the dependent setup below, which reads LevelChunks[0].
            CreateNewEnvironment();
            EnvironmentLevel.LoadContent();


            if (Experiment.LaboratoryRuntimeData.EffectNames != null)
            {
                foreach (var effectName in Experiment.LaboratoryRuntimeData.EffectNames)
                {
                    var clip = _components.CurrentContentManager.Load<AnimationClip>("Motions\\" + effectName);
                    AnimationsRenderer.AddToClipLibrary(effectName, clip);
                }
            }



            // Load content for gameplay objects
            TestSubject = new TestSubject();
            // The subject is created before LoadTombstoneObliviousDependentStuff, because the
            // camera is pointed at it there.
            TestSubject.LoadContent(GameplaySpriteSheet);

            GhostBox = new GhostBox();
            GhostBox.LoadContent();
            GhostBox.Tracking = true;
            GhostBox.Tracker.SnapshotAll();



            BackGroundScroller = new LevelTexturesScroller();
            BackGroundScroller.LoadContent(GameplaySpriteSheet);

            ForegroundTriangulator = new ForegroundTriangulator();
            ForegroundTriangulator.LoadContent();

            LoadTombstoneObliviousDependentStuff();

            if (!_isTombstoned)
                FallingHud.ShowTimeSlowingDialogConfig();


            _drunkEffect = new DrunkEffect();

            _deflectionShockWave = new ShockwaveEffect(150);
            _deflectionShockWave.RunSecondTime = false;

            _EMPShockWave = new ShockwaveEffect(600);
            _EMPShockWave.RunSecondTime = false;

            _radialBlur = new RadialBlur();
            _radialBlur.LoadContent(_components.GraphicsDevice);
            _radialBlur.Distance = 0.05f;

            _invertedColors = new InvertColors();
            _invertedColors.LoadContent(_components.GraphicsDevice);

            _pixelate = new Pixelate();
            _pixelate.LoadContent(_components.GraphicsDevice);



            if (FallingHud.LivesViewer != null)
                FallingHud.LivesViewer.UpdateLives(TestSubject.NumberOfLives);

            DelayedEffectManager = new DelayedEffectManager();
            DelayedEffectManager.LoadContent(GameplaySpriteSheet);

            InLevelCollectible.CreateContactHandlers();


            if (_isTombstoned)
            {
                // The restart rebuilds and heals the level, so the stored number of lives is
                // applied after it to override the lives the rebuild produced.
                RestartFromLastCheckpoint(EnvironmentLevel.LastSavedCheckpoint);
                
                // I'm not proud of this, but because of this Heal hack I have to make some corrections, otherwise I'll loose count
                // I don't wanna mess with Heal for now, maybe in the next release where we're upgrading the physics.
                ScoreKeeper.ForceScoreChangeNotification();
                TestSubject.NumberOfLives = this.GetTombstoned<int>("NumberOfLives", true);
            }

            StartMusic();
            OnLevelStarted();
            State = EGameplayScreenState.Running;
            Experiment.RegisterHandlers();


            // A restored experiment reloads its own saved data; a fresh one initialises new data.
            if (_isTombstoned)
                Experiment.OnActivated();
            else
                Experiment.InitializeExperimentData();

            // Saved right away, so a restore soon after loading finds the current run.
            SaveGameplayState();
        }

      



        /// <summary>
        /// Needs TestSubject, Experiment and an environment with at least one chunk, since the
        /// HUD's progress end comes from LevelChunks[0].
        /// </summary>
        private void LoadTombstoneObliviousDependentStuff()
        {
            _camera.FollowBody = TestSubject;
            CollectibleEffectManager = new CollectibleEffectManager();
            CollectibleEffectManager.LoadContent(GameplaySpriteSheet);

            FallingHud = new FallingHud(GameplaySpriteSheet);
            FallingHud.Initialize(EnvironmentLevel.LevelChunks[0].ProgressBarEnd, Experiment.HudConfig, Experiment.ProgressDrawer);
            FallingHud.OnActivated();
        }

        /// <summary>
        /// Sets up the shared pieces everything else uses: registers this screen and a new elastic
        /// camera with the shared components, and creates the physics world with its contact
        /// listener, filter and removal queues.
        /// </summary>
        private void LoadTombstoneObliviousStuff()
        {
            _components = GameComponents.Instance;
            _components.GameplayScreen = this;

            _camera = new ElasticCamera();
            _components.Camera = _camera;

            CurrentEffect = EPostProcessingEffect.None;

            TintColor = Color.Gray;

            // The world is created with the fixed WorldGravity, which pulls along positive Y.
            World = new World(WorldGravity, false);

            ContactListener = new ContactListener();
            World.ContactListener = ContactListener;

            ContactFilter = new ContactFilter();
            World.ContactFilter = ContactFilter;
            BodiesToBeRemoved = new List<Body>();
            JointsToBeRemoved = new List<Joint>();

            GameplayParameters = new GameplayParameters();
        }


        /// <summary>
        /// Loads factory content first, then every effect in EffectsContainer, then the corn
        /// collectible.
        /// </summary>
        public void LoadTextures()
        {
            LoadCollectiblesAndObstaclesContent();

            foreach (var effect in EffectsContainer)
            {
                effect.LoadContent(GameplaySpriteSheet);
            }

            CollectibleFactory.Corn.LoadContent(GameplaySpriteSheet);
        }

        /// <summary>
        /// Loads content for every collectible and obstacle factory the experiment's chunk producer
        /// holds.
        /// </summary>
        public void LoadCollectiblesAndObstaclesContent()
        {
            foreach (var fact in Experiment.ChunkConfigProducer.CollectibleFactories.Values)
            {
                fact.LoadContent(GameplaySpriteSheet);
            }

            foreach (var fact in Experiment.ChunkConfigProducer.ObstacleFactories.Values)
            {
                fact.LoadContent(GameplaySpriteSheet);
            }
        }

        public override void UnloadContent()
        {
            // Camera is returned to the origin before unloading.
            GameComponents.Instance.Camera.Position = Vector3.Zero; // avoid blurryness on reload level
            ScoreKeeper.UnloadContent();
            TestSubject.UnloadContent();
            CollectibleEffectManager.UnloadContent();
            ForegroundTriangulator.UnloadContent();
        }

        #endregion
        #endregion

        #region Properties, Internal state

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }


        #region Screens Fields

        public EventStringsRenderer EventStringsRenderer{ get; set; }
     
        #endregion

        #region Gameplay State Members

        public delegate void WallHitHandler(InLevelBlock ilb);

        /// <summary>
        /// Gravity in world units per second squared, along positive Y only.
        /// </summary>
        public static readonly Vector2 WorldGravity = new Vector2(0.0f, 6.5f);

        public AnimationsRenderer AnimationsRenderer { get; set; }

        public ExperimentFactory ExperimentFactory
        {
            get { return _expFactory; }
            set { _expFactory = value; }
        }
        public ElasticCamera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }
        /// <summary>
        /// Seed set by SetExperimentData or restored from saved data, and saved again at every
        /// checkpoint.
        /// </summary>
        public Seed TheSeed { get { return _seed; } }

        public float RadialBlurRadius
        {
            get { return _radialBlur.Distance; }
            set { _radialBlur.Distance = value; }
        }

        public ShockwaveEffect DeflectionShockWave
        {
            get { return _deflectionShockWave; }
            set { _deflectionShockWave = value; }
        }

        public ShockwaveEffect EMPShockWave
        {
            get { return _EMPShockWave; }
            set { _EMPShockWave = value; }
        }

        public EnvironmentLevel EnvironmentLevel;
        public EffectsContainer EffectsContainer;
        public GameplayParameters GameplayParameters;
        public Color TintColor;
        public World World;
        public TestSubject TestSubject;
        public ContactListener ContactListener;
        public ContactFilter ContactFilter;
        /// <summary>
        /// Bodies and joints queued here are destroyed at the start of the next physics update or
        /// during teardown, not immediately.
        /// </summary>
        public List<Body> BodiesToBeRemoved;
        public List<Joint> JointsToBeRemoved;
        public CollectibleEffectManager CollectibleEffectManager;
        public DelayedEffectManager DelayedEffectManager;
        public GhostBox GhostBox;
        public FallingHud FallingHud;
        public ScoreKeeper ScoreKeeper;
        public SpecialEffectsHandler SpecialEffectsHandler;
        public UnlockedThingieSplash UnlockThingie;
        public MessageSplash MessageSplash;
        public ISpriteSheet GameplaySpriteSheet;
        public ArtefactHandler ArtefactHandler;

        /// <summary>
        /// PlayTime counts real elapsed time, PlayTimeSimulated counts time divided by the
        /// slow-down factor, and PlayTimeBuffered holds the last run's play time after a reset.
        /// </summary>
        public TimeSpan PlayTime, PlayTimeSimulated, PlayTimeBuffered;
        
        
        
        public ForegroundTriangulator ForegroundTriangulator;
        /// <summary>
        /// Combined time divisor for most updates; 1 means normal speed and larger values slow the
        /// simulation down.
        /// </summary>
        public ValueStack<ValueItemId, float> SlowDownFactor;
        public LevelTexturesScroller BackGroundScroller;

        public Experiment Experiment;

        public ObstacleFixtureCache ObstacleFixtureCache;
        public ValueStack<ValueItemId, Color> BackgroundColor;
        public FrameBasedAnimationsRenderer FrameBasedAnimationsRenderer;

        /// <summary>
        /// Post-processing applied by Draw; shockwave values fall back to None on their own once
        /// the effect has finished.
        /// </summary>
        public EPostProcessingEffect CurrentEffect;
        private Transition1D _glassPaneFadeStrength;

        private GameComponents _components;
        /// <summary>
        /// False after load and after each teardown, until the first UpdateAll runs; while false,
        /// Draw shows only black.
        /// </summary>
        private bool _updateCalledFirst;
        /// <summary>
        /// True only while SaveGameplayState runs.
        /// </summary>
        public bool SaveStateIsHappeningRightNow;
        private bool _wasGameActive;
        /// <summary>
        /// True from a LoadContent that found stored state until the first Update handles it.
        /// </summary>
        private bool _isTombstoned;


        /*--------POST - EFFECTS---------------*/

        private DrunkEffect _drunkEffect;
        private InvertColors _invertedColors;
        private Pixelate _pixelate;
        private ShockwaveEffect _deflectionShockWave;
        private ShockwaveEffect _EMPShockWave;
        private RadialBlur _radialBlur;


        // How to draw?
        public bool UseObstaclesRenderTarget;

        public EGameplayScreenState State;
        // Fun effects
        public List<IComponent> RandomComponents;
        public Vector2 StartPosition;
        public GameplayAnimationsHelper AnimationsHelper;
        private ExperimentFactory _expFactory;
        private ElasticCamera _camera;
        public CollectedSplash CollectedSplash;
        private Seed _seed;
        private Transition1D _slowMotionTransition;
        private bool _isChunkSlowMotion;
        private bool _recordChallenge;
        private StringBuilder _debug = new StringBuilder();
        private StringBuilder _debugSeed = new StringBuilder("Seed: ");
        /// <summary>
        /// Reused buffer for UpdateRandomComponents, so the copy doesn't allocate each frame.
        /// </summary>
        private List<IComponent> _tempComponentsList = new List<IComponent>();

        #endregion

        #endregion


        /// <summary>
        /// Reused each frame by SetLastWallHit to collect the blocks touched.
        /// </summary>
        private List<InLevelBlock> _wallsHit = new List<InLevelBlock>();
    }
}
