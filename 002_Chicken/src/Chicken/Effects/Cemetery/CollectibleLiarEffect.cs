/*
 * Disguises collectibles in the level with a troll face sprite for ten seconds while a troll laugh
 * loops. StartEffect adds the overlay, keyed by this effect's persistent Id, to every collectible
 * already placed. It also subscribes to GotAddedInLevel so that non-edible collectibles added
 * later get the overlay too. In the last second Update toggles the overlay every 0.06 seconds, and
 * EndEffect unsubscribes and strips the overlay wherever it remains.
 */
using System;
using Chicken.Textures;
using Chicken.Collectibles;
using Jalnonor.Games.Common.Rendering;
using Chicken.Sounds;

namespace Chicken.Effects.Cemetery
{
    class CollectibleLiarEffect : EffectWithPersistentId
    {
        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Interval between overlay toggles once blinking has started.
        /// </summary>
        private static TimeSpan SwitchBlinkTimeOut = TimeSpan.FromSeconds(0.06);
        /// <summary>
        /// Blinking starts once less than this much time remains.
        /// </summary>
        private static TimeSpan SwitchBlinkStartTime = TimeSpan.FromSeconds(1);
        private StaticSprite _trollFace;
        private bool _isBlinking;
        private TimeSpan _remainingBlinkTime;
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _trollFace = sheet.GetSprite("TrollFace");
            var size = _trollFace.UnscaledSize;
            _trollFace.Origin = size / 2;
            // Scales the sprite so its unscaled size maps onto the in-level collectible size, with
            // the origin at its centre.
            var scale = CollectibleFactory.InLevelSize / size;
            _trollFace.Scale = scale;
        }

        public override EEffect Name
        {
            get
            {
                return EEffect.CollectibleLiar;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.TrollLaugh;
            }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            // Reset so that a restarted effect blinks again only in its own final second.
            _isBlinking = false;
            InLevelCollectible.GotAddedInLevel += InLevelCollectible_GotAddedInLevel;
            foreach (var chunk in _components.GameplayScreen.EnvironmentLevel.LevelChunks)
            {
                foreach (var block in chunk.Modules)
                {
                    foreach (var collectible in block.Collectibles)
                    {
                        collectible.Sprite.Add(Id, _trollFace);
                    }
                }
            }
        }

        private void InLevelCollectible_GotAddedInLevel(InLevelCollectible sender)
        {
            if (!sender.Collectible.IsEdible)
            {
                sender.Sprite.Add(Id, _trollFace);
                // Assigns the same position again, which runs the Position setter after the
                // overlay is added.
                sender.Position = sender.Position;
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            // Blinking is entered once, when under one second remains; the flag stops the timer
            // from being reset every frame.
            if (RemainingTime < SwitchBlinkStartTime && !_isBlinking)
            {
                _isBlinking = true;
                _remainingBlinkTime = SwitchBlinkTimeOut;
            }

            if (_isBlinking)
            {
                _remainingBlinkTime -= time.ElapsedGameTime;
                // Toggles once the timer drops below zero, then restarts it at 0.06 s. With 16.7
                // ms frames, that is every fourth frame.
                if (_remainingBlinkTime.TotalSeconds < 0)
                {
                    Switch();
                    _remainingBlinkTime = SwitchBlinkTimeOut;
                }
            }
        }

        /// <summary>
        /// Each collectible flips on its own: one with the overlay loses it, and one without gains
        /// it.
        /// </summary>
        private void Switch()
        {
            foreach (var chunk in _components.GameplayScreen.EnvironmentLevel.LevelChunks)
            {
                foreach (var block in chunk.Modules)
                {
                    foreach (var collectible in block.Collectibles)
                    {
                        if (collectible.Sprite.Contains(Id))
                        {
                            collectible.Sprite.Remove(Id);
                        }
                        else
                        {
                            collectible.Sprite.Add(Id, _trollFace);
                        }
                    }
                }
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            InLevelCollectible.GotAddedInLevel -= InLevelCollectible_GotAddedInLevel;
            foreach (var chunk in _components.GameplayScreen.EnvironmentLevel.LevelChunks)
            {
                foreach (var block in chunk.Modules)
                {
                    foreach (var collectible in block.Collectibles)
                    {
                        // The Contains check is needed because blinking may have left the overlay
                        // off on some collectibles.
                        if (collectible.Sprite.Contains(Id))
                        {
                            collectible.Sprite.Remove(Id);
                        }
                    }
                }
            }
        }
    }
}
