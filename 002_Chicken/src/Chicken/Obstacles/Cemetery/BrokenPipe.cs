/*
 * A destructible pipe whose body has a solid pipe fixture and a water fixture, which Init finds by
 * their string userData. Touching the water either adds the Water effect or, if Fire is active,
 * removes Fire instead. _isCountered blocks repeats until the player's contact with the pipe body
 * ends. Only impacts on the pipe fixture can destroy the pipe.
 */
using System.Linq;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;

namespace Chicken.Obstacles.Cemetery
{
    public class BrokenPipe : DestructibleObstacle
    {
        /// <summary>
        /// string, type of the polygon that is used to detect split surface water 
        /// </summary>
        private const string WaterPolygonType = "water";
        /// <summary>
        /// prevents effects from the water from being counted multiple times because of the implementation of AddEffect in CollectibleEffectManager,
        /// which clears all of the current effects and checks if each effect has a buffer time assigned and then adds the effects again to the effect list
        /// </summary>
        private bool _isCountered;
        private Fixture _pipeFixture;
        private Fixture _waterFixture;

        private GameComponents _components = GameComponents.Instance;

        public override void Init()
        {
            base.Init();
            SetupAsAnimatedSpriteIlo(2, 2, 4, 12, default(Microsoft.Xna.Framework.Vector2), 2, null, null, false);
            // Walks the fixture list of the first body; fixtures with other tags are left
            // unassigned.
            for (Fixture fixture = Bodies[0].GetFixtureList(); fixture != null; fixture = fixture.GetNext())
            {
                string type = fixture.GetUserData() as string;
                // The fixture tagged with the default obstacle polygon type is the solid pipe.
                if(type.Equals(_components.DefaultObstaclePolygonType))
                {
                    _pipeFixture = fixture;
                }
                else if(type.Equals(WaterPolygonType))
                {
                    _waterFixture = fixture; 
                } 
            }
            // The end-contact handler re-arms the water after the player leaves. RemoveAndDestroy
            // unsubscribes it.
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent += ContactListener_EndContactEvent;
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent -= ContactListener_EndContactEvent;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            if(_isCountered)
                return;
            
            if (c.InvolvesFixture(_waterFixture))
            {
                CollectibleEffectManager collectibleEffectManager = GameComponents.Instance.GameplayScreen.CollectibleEffectManager;
                CollectibleEffect fireEffect = null;
                // Only the first Fire effect found is used.
                foreach (CollectibleEffect effect in collectibleEffectManager.Effects)
                {
                    if (effect.Name == EEffect.Fire)
                    {
                        fireEffect = effect;
                        break;
                    }
                }

                if (fireEffect == null)
                {
                    collectibleEffectManager.TryAddEffect(EEffect.Water);
                }
                else
                {
                    // Water puts out fire rather than being added, so a burning player loses Fire
                    // and gains no Water.
                    collectibleEffectManager.RemoveEffect(fireEffect);
                }
                _isCountered = true;
            }
        }

        private void ContactListener_EndContactEvent(Contact c)
        {
            Body player = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;
            // The end of a contact with any fixture of the pipe body counts, not only the water
            // fixture.
            if (c.InvolvesBody(Bodies[0]) && c.InvolvesBody(player)) 
            {
                _isCountered = false;
            }
        }

        public override bool TryDestroyByImpact(EDestructionCause cause, Contact contact)
        {
            // Short-circuits: for contacts that do not touch the pipe fixture, the base
            // destruction check is never called, so water contacts never break the pipe.
            return (contact.InvolvesFixture(_pipeFixture) && base.TryDestroyByImpact(cause, contact));
        }
    }
}
