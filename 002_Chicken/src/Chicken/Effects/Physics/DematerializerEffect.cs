/*
 * For eight seconds, makes the chicken fade in and out on a 2.6 s alpha curve. The chicken is
 * immaterial while the curve's state is Immaterial. A sparkle clip stuck to the chicken is spawned
 * every 0.8 s. The tint is an entry keyed by Id in the chicken's colour collection. EndEffect
 * removes that entry, restores materiality and fades the tagged clips.
 */
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Utils;
using Chicken.Screens.Gameplay;
using Chicken.Textures;

namespace Chicken.Effects.Physics
{
    class DematerializerEffect : EffectWithPersistentId
    {
        #region Fields and properties

        private GameComponents _components = GameComponents.Instance;

        const float MinAlpha = 0.20f;

        float timeToNextBurst;

        Color _newColor;
        CurveTransitionWithStates<ImmaterialState> _immaterialTransition;

        public override EEffect Name
        {
            get { return EEffect.Dematerializer; }
        }

        public override System.TimeSpan Duration
        {
            get { return System.TimeSpan.FromSeconds(8f); }
        }

        #endregion

        #region Methods

        public override void StartEffect()
        {
            base.StartEffect();

            _newColor = Color.White;

            // Entries 1 and 2 are Immaterial; entries 0 and 3 keep the enum's default value.
            var states = new ImmaterialState[4];
            states[1] = ImmaterialState.Immaterial;
            states[2] = ImmaterialState.Immaterial;

            // Alpha drops from 1 to MinAlpha by 0.3 s, holds until 1.3 s, returns to 1 by 1.6 s,
            // and stays there until 2.6 s.
            _immaterialTransition = new CurveTransitionWithStates<ImmaterialState>(
                2.6f, true,
                new[]
                {
                    new Microsoft.Xna.Framework.CurveKey(0f, 1f),
                    new Microsoft.Xna.Framework.CurveKey(0.3f, MinAlpha),
                    new Microsoft.Xna.Framework.CurveKey(1.3f, MinAlpha),
                    new Microsoft.Xna.Framework.CurveKey(1.6f, 1f),
                    new Microsoft.Xna.Framework.CurveKey(2.6f, 1f)
                },
                states
                );

            _components.GameplayScreen.TestSubject.ChickenGraphics.CColor.Add(Id, _newColor);

            // Starting at zero makes the first Update spawn a clip immediately.
            timeToNextBurst = 0f;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            _immaterialTransition.Update(time);

            var gps = _components.GameplayScreen;
            var newColorValue = _immaterialTransition.Value;

            var chicken = gps.TestSubject;
            chicken.IsImmaterial = _immaterialTransition.CurrentState == ImmaterialState.Immaterial;
            // Multiplying White by the curve value scales every channel, alpha included; at
            // MinAlpha, 255 × 0.2 gives (51, 51, 51, 51).
            chicken.ChickenGraphics.CColor.Replace(Id, _newColor * newColorValue);

            timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;

            if (timeToNextBurst <= 0)
            {
                StartDematerializedClip(gps, SpriteSheet);
                // Over the 8 s duration this spawns about ten clips.
                timeToNextBurst = 0.8f;
            }

        }

        /// <summary>
        /// Tags the clip "dematerial" so EndEffect can fade every one of these clips together.
        /// </summary>
        public static void StartDematerializedClip(GameplayScreen gps, ISpriteSheet sheet)
        {
            var clip = gps.AnimationsRenderer.AddActiveClip("dematerialized", Vector2.Zero, false, sheet, "heal_star", false);
            gps.AnimationsHelper.StickToSubject(clip, Vector2.Zero, "dematerial");
        }

        public override void EndEffect()
        {
            base.EndEffect();

            _components.GameplayScreen.TestSubject.ChickenGraphics.CColor.Remove(Id);
            // Clears immateriality whatever state the curve was last in.
            _components.GameplayScreen.TestSubject.IsImmaterial = false;

            _components.GameplayScreen.AnimationsHelper.FadeClips("dematerial", 2f);
        }

        #endregion
    }
}
