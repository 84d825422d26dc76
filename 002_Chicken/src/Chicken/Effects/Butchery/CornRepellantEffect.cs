/*
 * Surrounds the player's snowman with a corn repellant sensor for ten seconds and names the corn
 * magnet as its paired effect. LoadContent creates the repellant once. StartEffect starts it and
 * subscribes to snowman fixture changes so the sensor radius follows the snowman's size; EndEffect
 * unsubscribes, fades the ring animations and stops repelling. Each Update creates the sensor if
 * it is missing, moves it to the snowman's rotated geometric centre, and spawns a white ring clip
 * every 0.6 seconds.
 */
using System;
using Chicken.Collectibles.Edibles;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Obstacles;
using Chicken.SpecialEffects;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Chicken.Screens.Gameplay;
using Chicken.Player;

namespace Chicken.Effects.Butchery
{
    public class CornRepellantEffect : CollectibleEffect
    {
        /// <summary>
        /// Half the diagonal of the in-level corn size, scaled by 1.42 and converted to world
        /// units; added to the snowman radius to size the sensor.
        /// </summary>
        private static readonly float CornBodyRadius = (Corn.CornInLevelSize.Length() / 2 * 1.42f).ToWorld();
        private const float ExtraRadius = 0.2f;

        /// <summary>
        /// Seconds until the next ring clip; StartEffect sets it to zero, so the first Update
        /// spawns a ring at once.
        /// </summary>
        private float timeToNextBurst;

        #region CollectibleEffect
        public override EEffect Name
        {
            get
            {
                return EEffect.CornRepellant;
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
                return EEffect.CornMagnet;
            }
        }

        public float Radius { get; protected set; }
        #endregion

        private CornRepellant _cornRepellant;

        public Vector2 Center
        {
            get
            {
                return _cornRepellant.Position;
            }
        }

        #region IEffect

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _cornRepellant = new CornRepellant();
        }

        public override void StartEffect()
        {
            base.StartEffect();
            timeToNextBurst = 0;

            GameComponents gameComponents = GameComponents.Instance;

            gameComponents.GameplayScreen.TestSubject.Snowman.FixturesChanged +=
                Snowman_FixturesChanged;

            _cornRepellant.StartRepelling();
        }

        private void Snowman_FixturesChanged(Snowman snowman, object responsibleForChange)
        {
            RecreateSensorFixture(snowman);
        }

        private void RecreateSensorFixture(Snowman snow)
        {
            GameComponents gameComponents = GameComponents.Instance;
            
            // No resize when no sensor exists yet, because Update creates it with the current
            // radius, and none once the player is dead.
            if (_cornRepellant.HasBody && !gameComponents.GameplayScreen.TestSubject.IsDead)
            {
                // Same formula as sensor creation in Update: snowman radius plus corn radius plus
                // a 0.2 world-unit margin.
                float newRadius = snow.RadiusFromGeometricCenter + CornBodyRadius + ExtraRadius;
                _cornRepellant.ResizeSensor(newRadius);
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            gameplayScreen.AnimationsHelper.FadeClips("corn_repellant", 2f);

            gameplayScreen.TestSubject.Snowman.FixturesChanged -=
                Snowman_FixturesChanged;

            _cornRepellant.StopRepelling();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            TestSubject player = GameComponents.Instance.GameplayScreen.TestSubject;

            // The sensor is created on the first Update rather than in StartEffect.
            if (!_cornRepellant.HasBody)
            {
                _cornRepellant.CreateSensor(player.Snowman.RadiusFromGeometricCenter +
                                            CornBodyRadius + ExtraRadius);

            }

            // The centre is treated as a body-local offset: it is rotated by the body's angle and
            // then added to the player position to place the sensor.
            Vector2 worldCenter = player.Snowman.GeometricalCenter;
            Matrix r = Matrix.CreateRotationZ(player.Snowman.Body.Rotation);
            Vector2 rotated = Vector2.Transform(worldCenter, r);

            _cornRepellant.Position = player.Position + rotated;

            _cornRepellant.Update(time);

            // Counts down by frame time in seconds.
            timeToNextBurst -= (float) time.ElapsedGameTime.TotalSeconds;

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            if (timeToNextBurst <= 0)
            {
                ClipRenderer clip =
                    gameplayScreen.AnimationsRenderer.AddActiveClip(
                        "corn_repellant",
                        Vector2.Zero,
                        false,
                        SpriteSheet,
                        "white_ring_large");

                // The clip is tagged corn_repellant, the same tag EndEffect uses in FadeClips, and
                // is offset by the negated centre converted to visual units.
                gameplayScreen.AnimationsHelper.StickToSubject(clip, -worldCenter.WorldToVisual(), "corn_repellant");

                // The timer is reset rather than increased by 0.6, so a long frame still spawns at
                // most one ring.
                timeToNextBurst = 0.6f;
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            _cornRepellant.Draw(time);
        }
        #endregion
    }
}
