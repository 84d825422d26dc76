/*
 * Runs a static sensor cloud that inverts the controls of a chicken touching it, unless the
 * chicken is immaterial. It replays a radioactive cloud clip at its position about once per
 * second.
 */
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Box2D.XNA;

namespace Chicken.Obstacles.Physics
{
    class RadioactiveCloud : InLevelObstacle
    {
        private float _timeToNextBurst = 0.0f;

        #region Public Interface
        GameComponents _components = GameComponents.Instance;

        public override void Init()
        {
            // The first clip plays after one second.
            _timeToNextBurst = 1;
            Bodies.Add(GetStaticSensorBodyForAres(FirstAres));
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            if (!this._components.GameplayScreen.TestSubject.IsImmaterial)
            {
                _components.GameplayScreen.CollectibleEffectManager.TryAddEffect(_components.GameplayScreen.EffectsContainer[EEffect.InvertedControls], false, true);
            }
        }

        #endregion

        public override void Update(GameTime time)
        {
            base.Update(time);
            _timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            GameplayScreen gs = _components.GameplayScreen;
            // The timer is reset to 1 instead of having 1 added, so any overshoot is dropped and
            // each period runs slightly over a second.
            if (_timeToNextBurst <= 0.0f)
            {
                gs.AnimationsRenderer.AddActiveClip(
                    @"OCEC/cloud_radioactive",
                    FirstAresWorldPosition.WorldToVisual(), false, Factory.SpriteSheet,
                    "gas_cloud3"
                    );
                    _timeToNextBurst = 1;
            }

        }
    }
}
