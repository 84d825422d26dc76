/*
 * Slows the snowman's body to half its speed the first time the web is touched, then fades the web
 * sprite out over about one second.
 */
using Box2D.XNA;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Cemetery
{
    public class SpiderWeb : InLevelObstacle
    {
        private const float SlowDownFactor = 0.5f;
        /// <summary>
        /// Set after the first hit, so later contacts still reach base.OnHit but neither slow the
        /// body again nor restart the fade.
        /// </summary>
        private bool _oneTime;
        private Transition1D _opacityTransformer;

        public override void Init() {
            SetupAsStaticSpriteIlo();
			_oneTime = false;
		}

        protected override void OnHit(Contact c) 
        {
            if (!_oneTime)
            {
                Body body = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;
                body.SetLinearVelocity(SlowDownFactor * body.GetLinearVelocity());
                _opacityTransformer = new Transition1D(1, 0f, System.TimeSpan.FromSeconds(1));
            }
            _oneTime = true;
            base.OnHit(c);
        }

        public override void Update(GameTime time) {
            base.Update(time);
            
            if (_opacityTransformer is Transition1D && !_opacityTransformer.IsFinished)
            {
                // Multiplies the current color each frame instead of setting it, so the fade
                // compounds: values 1, 0.9 and 0.8 leave the color at 0.72.
                FirstBgRenderElement.Color *= _opacityTransformer.Value;
                _opacityTransformer.Update(time);
            }
        }
    }
}
