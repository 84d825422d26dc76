/*
 * Mirrors the torch logic with the elements swapped: a hit removes an active fire effect, or
 * otherwise tries to add water. The same once-per-contact flag blocks repeated application until
 * the end-contact event shows the obstacle's first body and the snowman have separated. Init hooks
 * that event and RemoveAndDestroy unhooks it.
 */
using Chicken.Extensions;
using Chicken.Effects;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Cemetery
{
    class ZombieBrokenPipe:InLevelObstacle
    {
        /// <summary>
        /// True from a hit until contact with the snowman ends.
        /// </summary>
        private bool _isCountered;
        public override void Init()
        {
            SetupAsAnimatedSpriteIlo(2,2, 4, 12);
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent += new ContactEventHandler(ContactListener_EndContactEvent);
        }
        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent -= new ContactEventHandler(ContactListener_EndContactEvent);
        }

        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            if (_isCountered) return;

            var effectsManager = GameComponents.Instance.GameplayScreen.CollectibleEffectManager;
            var fireEffect = effectsManager.GetEffectForName(EEffect.Fire);
            // No fire to cancel, so water is added; otherwise the fire effect is removed and water
            // is not added.
            if (fireEffect == null)
                effectsManager.TryAddEffect(EEffect.Water);
            else
                effectsManager.RemoveEffect(fireEffect);
            _isCountered = true;
        }
        void ContactListener_EndContactEvent(Box2D.XNA.Contact c)
        {
            var snowman = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;
            // Both bodies must be involved, so contacts ending with other bodies leave the flag
            // set.
            if (c.InvolvesBody(Bodies[0]) && c.InvolvesBody(snowman))
                _isCountered = false;
        }
    }
}
