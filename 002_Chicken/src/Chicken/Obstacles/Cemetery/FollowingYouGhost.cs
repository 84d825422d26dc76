using System;
using System.Collections.Generic;
using Chicken.Effects.Cemetery;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.HUD;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Cemetery
{
    /// <summary>
    /// Idle ghost that chases the chicken once it has been behind the ghost long enough. After a
    /// holy cross it flees in a fixed direction.
    /// </summary>
    public class FollowingYouGhost : InLevelObstacle, IHolyCrossable
    {

        #region Fields

        private GameComponents _components = GameComponents.Instance;
        private const int VisualRadius = 400;
        private const float VisualSpeed = 180;
        /// <summary>
        /// Grace period: the snowman must stay behind the ghost this long before the chase starts.
        /// </summary>
        static readonly TimeSpan WaitBeforeFollowTotalTime = TimeSpan.FromSeconds(0.3);
        private Vector2? _holyCrossGtfoDir = null;
        private bool _isChickenInRadius = false, _isInRandomComponents = false;
        private TimeSpan _waitBeforeFollow;
        private bool _canFollowChicken = true;

        #endregion

        #region Methods

        /// <summary>
        /// Sets up the idle and angry ghost sprites and listens to the events it reacts to
        /// </summary>
        public override void Init()
        {
            // Set it up
            _idleGhost = SetupAsAnimatedSpriteIlo(4, 2, 8, 12, Vector2.Zero, 2);

            BgRenderElements.Clear();

            _currentAnimation = _idleGhost;
            CreateAngryGhost();
            var rand = _components.GameplayScreen.EnvironmentLevel.Generator.Random;
            // Half of the ghosts start facing the other way.
            if (rand.NextDouble() < 0.5)
            {
                _currentAnimation.SpriteEffects = _angryGhost.SpriteEffects = SpriteEffects.FlipHorizontally;
            }

            HolyCrossEffect.HolyCrossed += RespondToHolyCross;
            _components.GameplayScreen.TestSubject.StateChanged += TestSubject_StateChanged;
            _components.GameplayScreen.EnteredNewUnmetChunk += GameplayScreen_EnteredNewUnmetChunk;
            // Init resets the rotation, the holy-cross guard and the countdown.
            _idleGhost.Rotation = _angryGhost.Rotation = 0;
            _gotHolyCrossed = false;
            _waitBeforeFollow = WaitBeforeFollowTotalTime;
        }

        void TestSubject_StateChanged(object sender, Player.StateChangedEventArgs e)
        {
            // A pillow landing while in radius ends the chase. The next Update then destroys the
            // ghost.
            if (_isChickenInRadius && e.NewState is States.Special.PillowLanding)
            {
                _canFollowChicken = false;
            }
        }

        void GameplayScreen_EnteredNewUnmetChunk(LevelChunk oldChunk, LevelChunk newChunk)
        {
            // Entering a new chunk while in radius also ends the chase.
            if (_isChickenInRadius)
            {
                _canFollowChicken = false;
            }
        }

        void CreateAngryGhost()
        {
            // x, y, frames, ups
            var settings = new AnimationSettings(5, 1, 5, 12, 0, Vector2.Zero,
                Factory.SpriteSheet.GetRectangle("GhostAngry"));
            _angryGhost = new AnimatedSprite();
            var animation = new Animation(Factory.SpriteSheet.GetTexture("GhostAngry"), settings);
            var animState = new AnimationState(animation);
            _angryGhost.LoadContent(animState);

            // Sharing origin and position lets Update swap between idle and angry without a
            // visible jump.
            _angryGhost.Origin = _idleGhost.Origin;
            _angryGhost.Position = _idleGhost.Position;
            _angryGhost.CurrentAnimation.Reset();
            _angryGhost.Update(0);
        }

        /// <summary>
        /// Kills the chicken on contact
        /// </summary>
        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            _currentAnimation.Draw(time);
        }
        #endregion

        /// <summary>
        /// Follows the chicken once it has passed the ghost, or flees after a holy cross.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);
            // A fleeing ghost skips all chase and distance rules and just keeps moving.
            if (_holyCrossGtfoDir != null) // If the ghost has to get out of the scene, do so.
            {
                MoveGhost(time, (Vector2)_holyCrossGtfoDir);
                return;
            }
            if (_canFollowChicken)
            {
                // This means that we need to update everything regarding the radius and everything
                var test = _components.GameplayScreen.TestSubject;
                // First, what's the location of chicken/snowman?
                var snowmanPos = test.Position.WorldToVisual();
                // This is the sprite centre: top-left (position minus origin) plus half the size.
                var ghostPos = _currentAnimation.Position - _currentAnimation.Origin + _currentAnimation.Size / 2;
                var hud = _components.GameplayScreen.FallingHud;
                var levelX = hud.LevelPositionX.ToVisual();
                // This decides which side counts as "behind". When levelX is right of the snowman,
                // behind means the ghost is right of the snowman.
                var llev = levelX > snowmanPos.X;
                if (Vector2.Distance(snowmanPos, ghostPos) < VisualRadius)
                { // Within radius...
                    // Are we in radius?
                    // // On my mark.  3...
                    _isChickenInRadius = true;
                    bool snowmanBehind = llev ? ghostPos.X > snowmanPos.X : ghostPos.X < snowmanPos.X;
                    // // 2...
                    if (!snowmanBehind)
                    {
                        // The countdown restarts whenever the snowman is not behind, so the chase
                        // needs 0.3 s of continuous "behind".
                        _waitBeforeFollow = WaitBeforeFollowTotalTime;
                    }
                    else
                    {
                        _waitBeforeFollow -= time.ElapsedGameTime;
                    }
                    // // 1...
                    if (snowmanBehind && _waitBeforeFollow.Ticks < 0 && !test.IsDead)
                    {
                        _currentAnimation = _angryGhost;
                        MoveGhost(time, (snowmanPos - ghostPos).Unit());
                    }
                    else
                    {
                        _currentAnimation = _idleGhost;
                    }
                }
                // The snowman is more than 600 visual px below the ghost. For example, ghost Y 100
                // and snowman Y 750 give 650, so the ghost is removed.
                if (-ghostPos.Y + snowmanPos.Y > 600) // Below 600 visual pixels or more?  You can go now! (see ya!  :D )
                {
                    DestroyGhost();
                }
            }
            else
            {
                DestroyGhost();
            }
            _currentAnimation.Update(time);
        }

        private void DestroyGhost()
        {
            // I am going to disappear anyway.  I might as well get out of the update of the level first.
            if (_isInRandomComponents)
            {
                GameComponents.Instance.GameplayScreen.RandomComponents.Remove(this);
            }
            else
            {
                BlockModule.Obstacles.Remove(this);
            }
            RemoveAndDestroy();
        }

        private void MoveGhost(GameTime time, Vector2 dir)
        {
            // The first move transfers the ghost from the block's obstacles to RandomComponents,
            // exactly once.
            if (!_isInRandomComponents)
            {
                // Since we're about to move it and it's not in random components just yet, it is now
                _isInRandomComponents = true;
                BlockModule.Obstacles.Remove(this);
                GameComponents.Instance.GameplayScreen.RandomComponents.Add(this);
            }
            if (dir.X < 0)
            {
                _angryGhost.SpriteEffects =
                    _idleGhost.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            else
            {
                _angryGhost.SpriteEffects =
                    _idleGhost.SpriteEffects = SpriteEffects.None;
            }
            // At 60 updates per second, 180 × 0.0167 s is about 3 visual px per frame, then
            // converted to world units.
            dir *= VisualSpeed; // Pixels per second
            var delta = dir * (float)time.ElapsedGameTime.TotalSeconds;
            delta = delta.VisualToWorld();
            // Every body moves by the same delta. Both sprites follow the first body.
            foreach (var body in Bodies)
            {
                body.Position += delta;
            }
            _angryGhost.Position = _idleGhost.Position = Bodies[0].Position.WorldToVisual();
        }

        public override void RemoveAndDestroy()
        {
            // What?!  Awww, I thought you were just leaving.
            var gs = _components.GameplayScreen;
            // The puff is shown only if the ghost is visible.
            if (_currentAnimation.Position.IsOnScreen(gs.Camera))
            {
                gs.AnimationsRenderer.AddActiveClip("death", _currentAnimation.Position, false, Factory.SpriteSheet, "puf_simple_frame01", false);
            }

            // These detach the three handlers attached in Init.
            HolyCrossEffect.HolyCrossed -= RespondToHolyCross;
            _components.GameplayScreen.EnteredNewUnmetChunk -= GameplayScreen_EnteredNewUnmetChunk;
            _components.GameplayScreen.TestSubject.StateChanged -= TestSubject_StateChanged;
            base.RemoveAndDestroy();
        }

        #region Holycross-related stuff

        public static event HolyCrossedHandler IGotHolyCrossed;

        private AnimatedSprite _angryGhost, _idleGhost, _currentAnimation;
        private bool _gotHolyCrossed; // Just so I don't call stupid shit more than once

        public void RespondToHolyCross()
        {
            var gs = GameComponents.Instance.GameplayScreen;
            // Am I even close to being on the screen?
            if (!_currentAnimation.Position.IsOnScreen(gs.Camera, 30))
                return;
            // Yep.  What was I doing again?  oh right, respond appropriately
            if (!_gotHolyCrossed)
            {
                // The guard makes the event, bonus, puff and achievement check happen once per
                // ghost.
                _gotHolyCrossed = true;
                // The ghost flees directly away from the test subject, as a unit vector.
                var gtfoDir = Bodies[0].Position - gs.TestSubject.Position;
                gtfoDir.Normalize();
                _holyCrossGtfoDir = gtfoDir;
                if (IGotHolyCrossed != null) // Invoke the event
                {
                    IGotHolyCrossed(this);
                }
                // Let's give a break.
                _components.GameplayScreen.ScoreKeeper.GiveBonusScore(50, 
                    _currentAnimation.Position - gs.Camera.Position.ToVector2());
                // Puft
                _components.GameplayScreen.AnimationsRenderer.AddActiveClip("death",
                    _currentAnimation.Position, false, Factory.SpriteSheet, "puf_simple_frame01", false);
                // Achievement check
                Achievements.AchievementsTracker.CheckBreaksStuff();
            }
        }
        #endregion
    }
}
