/*
 * Holds a Box2D body and defers its destruction. RemoveAndDestroy adds the body to the gameplay
 * screen's BodiesToBeRemoved once, guarded by _wasRemoved and a Contains check.
 */
using Box2D.XNA;
using Jalnonor.Games.Common.Rendering;

namespace Chicken
{
    public abstract class ThingWithBody
    {
        public Body Body
        {
            get;
            protected set;
        }

        public virtual void RemoveAndDestroy()
        {
            if (!_wasRemoved)
            {
                var remove = GameComponents.Instance.GameplayScreen.BodiesToBeRemoved;
                if (!remove.Contains(Body))
                {
                    remove.Add(Body);
                    _wasRemoved = true;
                }
            }
        }

        private bool _wasRemoved;
    }
}
