/*
 * Runs an underwater survival experiment in which the test subject's air drains every frame, and
 * the subject is killed when the air reaches zero. Air is held as a value from 0 to 1. Setting it
 * also picks the bubble sprite's target scale and fades in a dark red screen tint once air drops
 * below half. Update drains the air, shows it as a 0–100 percentage on the progress drawer, keeps
 * the bubble over the snowman's head and eases the bubble's scale toward its target. Non-corn
 * pickups add air, and start, activation, checkpoints and restarts refill it. LoadContent must run
 * before Air is first set, because the setter writes to the tint that LoadContent creates.
 */
using System;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Textures;
using Chicken.Effects.Common;
using Chicken.Screens.Gameplay;
using Chicken.Experiments.ProgressDrawers;
using Chicken.SpecialEffects;


namespace Chicken.Experiments.Aquarium
{
    class BulaAttack : SurviveAndGatherCorn
    {
        #region Air handling

        /// <summary>
        /// Air maps onto this bubble scale range: air 0 gives scale 0.4 and air 1 gives scale 1.0.
        /// </summary>
        const float MinBubbleScale = 0.4f;
        const float MaxBubbleScale = 1f;
        /// <summary>
        /// Air lost per second; starting from full, air lasts 1 / 0.06 ≈ 16.7 seconds without
        /// pickups.
        /// </summary>
        const float AirLossRate = 0.06f;
        /// <summary>
        /// Each non-corn pickup adds 5 percentage points on the progress drawer.
        /// </summary>
        const float AirGainOnCollectible = 0.05f;
        /// <summary>
        /// Time constant for smoothing the bubble's scale; each frame closes seconds / 0.3 of the
        /// remaining gap.
        /// </summary>
        const float ScaleUpdateSeconds = 0.3f;

        StaticSprite _bubbleSprite;
        float _targetScale;

        ScreenTint _tint;
        float _air;
        /// <summary>
        /// Only the upper end is clamped, to 1. Negative values are stored as they are, so Update
        /// can detect depletion with &lt;= 0.
        /// </summary>
        float Air
        {
            get { return _air; }
            set
            {
                if (value > 1)
                {
                    value = 1;
                }

                _air = value;

                // Example: air 0.5 gives a target scale of 0.4 + 0.5 × 0.6 = 0.7.
                _targetScale = MathHelper.Lerp(MinBubbleScale, MaxBubbleScale, value);

                if (value > 0.5f)
                {
                    _tint.Alpha = 0f;
                }
                else
                {
                    // Alpha rises linearly from 0 at air 0.5 to 1 at air 0; air 0.25 gives (0.5 −
                    // 0.25) / 0.5 = 0.5.
                    float relativeValue = (0.5f - value)/0.5f;
                    _tint.Alpha = MathHelper.Lerp(0, 1, relativeValue);
                }
            }
        }

        PercentileProgressDrawer _progressDrawer;
        /// <summary>
        /// Every counter write is also sent to the percentile drawer, so the HUD shows the current
        /// air percentage.
        /// </summary>
        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }
        #endregion

        GameComponents _components = GameComponents.Instance;

        public BulaAttack(IChunkConfigProducer iccp)
            : base(iccp, 3)
        {
            // One drawer serves as the base ProgressDrawer and is also kept in a field, so the
            // counter setter can update it directly.
            ProgressDrawer = _progressDrawer = new PercentileProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _bubbleSprite = sheet.GetSprite("big_bubble");
            _bubbleSprite.Scale = new Vector2(1);
            // A centred origin makes scaling grow and shrink the bubble around its middle.
            _bubbleSprite.Origin = _bubbleSprite.UnscaledSize / 2f;

            _progressDrawer.Icon = sheet.GetSprite("o2");
            _progressDrawer.Icon.Scale = new Vector2(0.8f);

            _tint = new ScreenTint(sheet, "GenericTint", Color.DarkRed);

            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            // Example: adding 0.05 to air 0.98 gives 1.03, which the setter clamps to 1.
            if (collectible.Name != ECollectible.Corn)
            {
                // Increase air for every collectible that isn't corn.
                Air += AirGainOnCollectible;
            }
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // Starting, restarting from a checkpoint, reaching a checkpoint and activation all
            // refill the air. That also clears the tint and restores the bubble's target scale to
            // 1.
            Air = 1;
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();

            Air = 1;
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            Air = 1;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            var screen = _components.GameplayScreen;

            _bubbleSprite.Update(time);

            bool isChickenEffectReplaced = IndestructoidEffect.IsChickenSpriteReplaced();
            // While the Indestructoid effect replaces the chicken sprite, the bubble sits at the
            // body centre. Otherwise it is raised by 14 × the subject's scale to sit over the
            // head.
            float offsetPositionFromHeadScale = isChickenEffectReplaced ? 0 : screen.TestSubject.Scale * 14;

            Vector2 positionOffset = (screen.TestSubject.Snowman.GeometricalCenter).WorldToVisual()
                - new Vector2(0, offsetPositionFromHeadScale);
            // Rotating the offset by the body's rotation keeps the bubble above the head as the
            // body tilts.
            positionOffset = Vector2.Transform(positionOffset,
                Matrix.CreateRotationZ(screen.TestSubject.Snowman.Body.Rotation));

            _bubbleSprite.Position = screen.TestSubject.Position.WorldToVisual() + positionOffset;

            // Update air.
            var seconds = time.ElapsedSeconds();
            // Example: at 60 fps the loss per frame is 0.06 × 1/60 = 0.001.
            Air -= AirLossRate * seconds;
            
            if (Air <= 0)
            {
                // Nothing here refills the air, so this call repeats on each later frame in which
                // air is still at or below zero.
                screen.TestSubject.KillChicken(Name.ToString(), this);
            }

            float clampedValue = MathHelper.Clamp(Air, 0, 1);
            // Clamped because air can go below zero; air 0.437 shows as 44, and air −0.01 shows as
            // 0.
            ExperimentProgressCounter = (int)Math.Round(clampedValue * 100);

            // Smooth out the bubble scale when collecting items.
            var scaleDelta = _targetScale - _bubbleSprite.Scale.X;
            // Example: at scale 0.7, target 1.0 and a 1/60 s frame, the step is 0.3 × (1/60) / 0.3
            // ≈ 0.0167. A frame longer than 0.3 s moves the scale past its target.
            var scaleUpdate = scaleDelta*seconds/ScaleUpdateSeconds;
            _bubbleSprite.Scale = new Vector2(_bubbleSprite.Scale.X + scaleUpdate);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            _tint.Draw(time);
        }

        public override void DrawAfterTestSubject(GameTime time)
        {
            base.DrawAfterTestSubject(time);

            var screen = _components.GameplayScreen;
            var player = screen.TestSubject;

            // The bubble is hidden after death, although Update keeps positioning it.
            if (!player.IsDead)
                _bubbleSprite.Draw(time);
        }

        public override void OnActivated()
        {
            base.OnActivated();

            Air = 1;
        }
    }
}
