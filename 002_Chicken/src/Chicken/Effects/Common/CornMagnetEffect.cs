/*
 * Pulls nearby edible collectibles toward the player for ten seconds and shows a ring burst around
 * the player every 0.6 seconds. If the player is dead, each Update releases all tracked corn.
 * Otherwise it adds edibles within SuctionRadius to _corns and moves every tracked one toward the
 * player. Each tracked corn is subscribed to its GotHit and IsBeingRemoved events, and those
 * handlers take it back out of the list. While the effect runs, and unless the "magnetMaster"
 * achievement is already unlocked, it also counts collected corn toward that achievement through
 * the static CollectibleFactory.Collected event.
 */
using System;
using System.Collections.Generic;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Common
{
    public class CornMagnetEffect : CollectibleEffect
    {
        /// <summary>
        /// Distance, in the same units as player.Position, within which an edible starts being
        /// pulled.
        /// </summary>
        public const float SuctionRadius = 8f;
        /// <summary>
        /// Added to the player's vertical velocity to give the pull speed in MoveExistingCorn.
        /// </summary>
        public const float SuctionExtraSpeed = 5f;
        private const int CornCollectedAchievementTarget = 10000;

        /// <summary>
        /// Corn got collected because of the magnet effect.
        /// </summary>
        /// <param name="count">Number of corns collected.</param>
        public delegate void CollectedCornDelegate(int count);
        /// <summary>
        /// Static, so subscribers hear about corn caught by any magnet instance. It is raised with
        /// a count of 1 for each tracked corn that gets hit.
        /// </summary>
        public static event CollectedCornDelegate CollectedCorn;

        /// <summary>
        /// Seconds until the next ring burst. StartEffect sets it to 0 so the first ring appears on
        /// the first Update.
        /// </summary>
        private float timeToNextBurst;

        /// <summary>
        /// The handlers are created once in LoadContent and kept here, so the same delegate objects
        /// are used when subscribing to and unsubscribing from each corn.
        /// </summary>
        private InLevelCollectible.IsBeingRemovedHandler _cornBeingRemovedHandler;
        private InLevelCollectible.CollectibleHandler _cornGotHitHandler;

        List<InLevelCollectible> _corns = new List<InLevelCollectible>();
        
        /// <summary>
        /// Running total weighted by the score multiplier; it is reset whenever tracking starts or
        /// stops.
        /// </summary>
        private int _cornCollectedDuringMagnet;

        #region CollectibleEffect

        public override EEffect Name
        {
            get
            {
                return EEffect.CornMagnet;
            }
        }
        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        public override EEffect? PairEffect
        {
            get
            {
                return EEffect.CornRepellant;

            }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.MagnetLoop;
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _cornBeingRemovedHandler = CornBeingRemoved;
            _cornGotHitHandler = CornGotHit;
        }
        public override void StartEffect()
        {
            base.StartEffect();
            timeToNextBurst = 0;

            TryStartTrackingAchievement();
           

        }

        private void TryStartTrackingAchievement()
        {
            GameComponents components = GameComponents.Instance;

            // Subscribes only while the achievement is still locked. StopTrackingAchievement still
            // runs at the end, and removing a handler that was never added does nothing.
            if (!components.UserTemplate.IsAchievementUnlocked("magnetMaster"))
            {
                _cornCollectedDuringMagnet = 0;
                CollectibleFactory.Collected += Corn_Collected;
            }
        }

        private void Corn_Collected(CollectibleFactory collectible)
        {
            if (!collectible.IsEdible)
            {
                return;
            }
            GameComponents components = GameComponents.Instance;
            // Each edible counts as many corn as the current score multiplier, cast to int. With a
            // multiplier of 3, the 10000 target is reached after 3334 edibles.
            int nrCorn = (int)components.GameplayScreen.ScoreKeeper.Multiplier;

            _cornCollectedDuringMagnet += nrCorn;

            if (_cornCollectedDuringMagnet >= CornCollectedAchievementTarget)
            {

                components.AchievementManager.AwardAchievementAsync("magnetMaster");
                // Unsubscribes right after awarding, so the award is requested only once per
                // tracking run.
                StopTrackingAchievement();
            }

        }

        private void StopTrackingAchievement()
        {
            CollectibleFactory.Collected -= Corn_Collected;
            _cornCollectedDuringMagnet = 0;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            TestSubject player = GameComponents.Instance.GameplayScreen.TestSubject;


            // When the player is dead, tracked corn is released so it is no longer pulled, and no
            // new corn is gathered.
            if (player.IsDead)
            {
                ClearCorns();
            }
            else
            {
                GatherNewCorn();

                MoveExistingCorn(time);
            }

            Vector2 playerPos = player.Snowman.GeometricalCenter;

            timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            if (timeToNextBurst <= 0)
            {
                var clip = gameplayScreen.AnimationsRenderer.AddActiveClip("corn_magnet", Vector2.Zero, false,
                                                              SpriteSheet, "white_ring_large");
                // The player's position is read once per Update, and its visual form is passed to
                // StickToSubject negated, together with the clip's name.
                gameplayScreen.AnimationsHelper.StickToSubject(clip, -playerPos.WorldToVisual(), "corn_magnet");
                timeToNextBurst = 0.6f;
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            foreach (var corn in _corns)
            {
                corn.Draw(time);
            }
        }

        private void MoveExistingCorn(GameTime time)
        {
            TestSubject player = GameComponents.Instance.GameplayScreen.TestSubject;
            // While the player is immaterial, tracked corn stays where it is.
            if (player.IsImmaterial)
            {
                return;
            }

            float linVel = player.Snowman.Body.GetLinearVelocity().Y;
            // The speed follows the player's vertical motion. For example, a vertical velocity of
            // 10 gives 15 units per second, about 0.25 units per frame at 60 frames per second.
            float speed = linVel + SuctionExtraSpeed;
            foreach (var corn in _corns)
            {

                Vector2 direction = player.Position - corn.Position;
                direction.Normalize();

                corn.Position += direction * speed * (float)time.ElapsedGameTime.TotalSeconds;

                // The body's velocity is cleared on each frame so that only this direct position
                // change moves the corn.
                corn.Body.SetLinearVelocity(Vector2.Zero);
            }
        }

        private void GatherNewCorn()
        {
            TestSubject player = GameComponents.Instance.GameplayScreen.TestSubject;

            if (player.IsImmaterial)
            {
                return;
            }

            EnvironmentLevel level = GameComponents.Instance.GameplayScreen.EnvironmentLevel;

            // Scans every edible in every module of every chunk in the level, so the cost of each
            // Update grows with the level content.
            foreach (var chunk in level.LevelChunks)
            {
                foreach (var module in chunk.Modules)
                {
                    foreach (var collectible in module.Edibles)
                    {
                        // The Contains check keeps a corn from being added and subscribed twice
                        // while it stays inside the radius.
                        if (Vector2.Distance(collectible.Position, player.Position) < SuctionRadius &&
                            !_corns.Contains(collectible))
                        {

                            _corns.Add(collectible);
                            collectible.GotHit += _cornGotHitHandler;
                            collectible.IsBeingRemoved += _cornBeingRemovedHandler;

                        }
                    }
                }
            }
        }

        private void CornBeingRemoved(InLevelCollectible coll, bool gotHit)
        {
            _corns.Remove(coll);

            coll.IsBeingRemoved -= _cornBeingRemovedHandler;
            coll.GotHit -= _cornGotHitHandler;
        }

        private void CornGotHit(InLevelCollectible sender)
        {
            _corns.Remove(sender);
            // Only GotHit is dropped here. The IsBeingRemoved subscription stays, so if the corn
            // is removed later, CornBeingRemoved unsubscribes it, and its List.Remove finds
            // nothing to remove.
            sender.GotHit -= _cornGotHitHandler;

            if(CollectedCorn != null)
            {
                CollectedCorn(1);
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            // Fades out the ring bursts that share the "corn_magnet" name instead of removing them
            // at once.
            GameComponents.Instance.GameplayScreen.AnimationsHelper.FadeClips("corn_magnet", 2f);
            ClearCorns();
            StopTrackingAchievement();
        }

        /// <summary>
        /// Unsubscribes every tracked corn before emptying the list, so corn left in the level no
        /// longer calls back into this effect.
        /// </summary>
        private void ClearCorns()
        {
            foreach (var corn in _corns)
            {
                corn.GotHit -= _cornGotHitHandler;
                corn.IsBeingRemoved -= _cornBeingRemovedHandler;
            }
            _corns.Clear();
        }
        #endregion
    }
}
