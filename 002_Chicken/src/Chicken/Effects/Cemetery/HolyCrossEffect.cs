/*
 * Instantly shows a cross animation, plays the holy cross sound, and raises the static HolyCrossed
 * event. LoadContent builds one CrossDrawer. Each application restarts the drawer's transitions
 * and adds it to the gameplay screen's random components only if it is not already there, so
 * repeated crosses reuse the same drawer.
 */
using Chicken.Collectibles;
using Chicken.Sounds;
using Chicken.Textures;

namespace Chicken.Effects.Cemetery
{
    public class HolyCrossEffect : CollectibleEffect
    {
        public const int HolyCrossAppliedBonus = 50;

        public delegate void HolyCrossHandler();
        /// <summary>
        /// Static, so subscribers hear every HolyCrossEffect instance and stay referenced until
        /// they unsubscribe.
        /// </summary>
        public static event HolyCrossHandler HolyCrossed;
        private CrossDrawer _crossDrawer;

        public override EEffect Name
        {
            get
            {
                return EEffect.HolyCross;
            }
        }

        public override System.TimeSpan Duration
        {
            get
            {
                return new System.TimeSpan();
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _crossDrawer = new CrossDrawer(100, 6);
            _crossDrawer.LoadContent(sheet);
        }

        public override bool IsInstant
        {
            get
            {
                return true;
            }
        }

        #region CollectibleEffect
        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.HolyCross;
            }
        }
        #endregion

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            // Restarting the transitions before the Contains check also replays the animation when
            // the drawer is already on screen.
            _crossDrawer.InitTransitions();

            GameComponents cs = GameComponents.Instance;
            if (!cs.GameplayScreen.RandomComponents.Contains(_crossDrawer))
                cs.GameplayScreen.RandomComponents.Add(_crossDrawer);

            // The event is null until something subscribes, so it is checked before being raised.
            if (HolyCrossed != null)
                HolyCrossed();
        }
    }
}
