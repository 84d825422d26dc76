/*
 * An animated hand obstacle that starts its non-looping animation when the chicken comes within a
 * death radius. It kills the chicken if the animation is on frame 5 while the chicken is still in
 * range. It subscribes to the static HolyCrossEffect.HolyCrossed event in Init and unsubscribes in
 * RemoveAndDestroy. An on-screen holy cross disables the hand for good, restarts its animation,
 * raises the static IGotHolyCrossed event, awards bonus score and runs an achievement check.
 */
using Box2D.XNA;
using Jalnonor.Games.Common.Rendering;
using Chicken.Screens.Gameplay;
using Chicken.Effects.Cemetery;
using Chicken.Extensions;

namespace Chicken.Obstacles.Cemetery
{
    public class ZombieHand : InLevelObstacle, IHolyCrossable
    {
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// 120 visual units converted to world units; the same radius starts the animation and
        /// gates the kill.
        /// </summary>
        private float _deathRadius = Extensions.Box2DExtensions.ToWorld(120);
        private const int MidFrame = 5;

        private AnimatedSprite _animSprite;
        private bool _ignorePlayer;
        private bool _updateAnimation;
        private bool _gotHolyCrossed;

        public static event HolyCrossedHandler IGotHolyCrossed;

        public override void Init()
        {
            _animSprite = SetupAsAnimatedSpriteIlo(4, 3, 12, 16);
            _animSprite.Loopable = false;
            _updateAnimation = false;
            _animSprite.AnimationEnded += AnimatedSprite_AnimationEnded;
            _ignorePlayer = false;
            HolyCrossEffect.HolyCrossed += RespondToHolyCross;
            _gotHolyCrossed = false;
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            HolyCrossEffect.HolyCrossed -= RespondToHolyCross;
        }

        /// <summary>
        /// Stops advancing the sprite after one play-through; Update sets _updateAnimation again on
        /// any later frame the chicken is within the radius.
        /// </summary>
        private void AnimatedSprite_AnimationEnded(AnimatedSprite source)
        {
            _updateAnimation = false;
            _animSprite.Updatable = true;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            if (_ignorePlayer)
            {
                return;
            }

            // Once started, the animation keeps advancing even if the chicken leaves the radius,
            // until AnimationEnded clears the flag.
            if (_components.ChickenIsInRange(FirstAresWorldPosition, _deathRadius))
            {
                _updateAnimation = true;
            }

            if (_updateAnimation)
            {
                float timeSeconds = (float)time.ElapsedGameTime.TotalSeconds;

                FirstBgRenderElement.Update(timeSeconds);

                // The IsDead check keeps an already dead chicken from being killed again while it
                // stays in range on frame 5.
                if (!_ignorePlayer && !_components.GameplayScreen.TestSubject.IsDead && _components.ChickenIsInRange(FirstAresWorldPosition, _deathRadius) && IsPeakAnimation())
                {
                    KillChicken();
                }
            }
        }

        private bool IsPeakAnimation()
        {
            return _animSprite.CurrentAnimation.CurrentFrame == MidFrame;
        }

        public void RespondToHolyCross()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Hands off screen ignore the cross, and _gotHolyCrossed makes each hand respond at
            // most once.
            if (FirstAresWorldPosition.WorldToVisual().IsOnScreen(gameplayScreen.Camera) && !_gotHolyCrossed)
            {
                _gotHolyCrossed = true;
                _ignorePlayer = true;
                (FirstBgRenderElement as AnimatedSprite).RestartAnimation();

                if (IGotHolyCrossed != null)
                {
                    IGotHolyCrossed(this);
                }

                // The popup position is moved into screen space by subtracting the camera position
                // from the visual position.
                gameplayScreen.ScoreKeeper.GiveBonusScore(50,
                    FirstAresWorldPosition.WorldToVisual() - gameplayScreen.Camera.Position.ToVector2(), false);

                Achievements.AchievementsTracker.CheckBreaksStuff();
            }
        }
    }
}
