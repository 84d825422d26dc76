/*
 * An obstacle that toggles fire and water effects when hit: if a water effect is active it is
 * removed, otherwise fire is added. A flag stops a single continuous contact from applying this
 * more than once, and it is cleared through the contact listener's end-contact event once the
 * obstacle's first body and the snowman separate. Init subscribes to that event and
 * RemoveAndDestroy unsubscribes.
 */
using Chicken.Obstacles.Data;
using Chicken.Effects;
using Chicken.Extensions;

namespace Chicken.Obstacles.Cemetery
{
    class Torch:InLevelObstacle
    {
    /// <summary>
    /// Set by OnHit and cleared only when contact with the snowman ends, so each touch changes
    /// effects at most once.
    /// </summary>
    private bool _isCountered;
        public override void Init()
        {
            SetupAsAnimatedSpriteIlo(5,1, 5, 12);
        // Unsubscribing later with a new delegate works because delegates for the same target and
        // method compare equal.
        GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent += new ContactEventHandler(ContactListener_EndContactEvent);
    }
        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent -= new ContactEventHandler(ContactListener_EndContactEvent);
        }
        void ContactListener_EndContactEvent(Box2D.XNA.Contact c)
        {
            var snowman = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;
            if (c.InvolvesBody(Bodies[0]) && c.InvolvesBody(snowman))
                _isCountered = false;
        }
        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            // While still countered, the base hit handling runs but effects stay unchanged.
            if (_isCountered) return;

            var effectsManager = GameComponents.Instance.GameplayScreen.CollectibleEffectManager;
            var waterEffect = effectsManager.GetEffectForName(EEffect.Water);
            // Water and fire cancel out, so an existing water effect is consumed instead of fire
            // being added.
            if (waterEffect == null) 
                effectsManager.TryAddEffect(EEffect.Fire);
            else
                effectsManager.RemoveEffect(waterEffect);
            _isCountered = true;
        }
    }
}
