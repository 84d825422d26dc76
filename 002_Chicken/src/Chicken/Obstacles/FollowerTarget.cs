using Box2D.XNA;
using Chicken.Effects;
using Chicken.Effects.Military;
using Chicken.Player;
using Jalnonor.Games.Common;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles
{
    /// <summary>
    /// Implements Target interfaces for classes that do not derive the interface.
    /// </summary>
    /// <remarks>
    /// This class implements the Target interface for objects that do not derive it.
    /// </remarks>
    internal class FollowerTarget : IHavePosition
    {
        /// <summary>
        /// Wraps either the player (TestSubject) or a Decoy. Body returns null for any other
        /// target.
        /// </summary>
        private readonly IHavePosition _target;
        private readonly GameComponents _components = GameComponents.Instance;
        public FollowerTarget(IHavePosition target)
        {
            _target = target;
        }

        public bool IsDecoy()
        {
            return _target is Decoy;
        }

        /// <summary>
        /// obst must be an InLevelObstacle when the target is the player. Catching the player kills
        /// the chicken. Catching a decoy stops the follower and uses up the Decoy effect.
        /// </summary>
        public void OnTargetCaught(IFollower obst)
        {
            if (_target is TestSubject)
            {
                ((InLevelObstacle) obst).KillChicken();
                return;
            }
            if (this._target is Decoy)
            {
                obst.StopFollowing();
                //we assume the effect is present because this would have been checked before.
                CollectibleEffect effect = this._components.GameplayScreen.CollectibleEffectManager.GetEffectForName(EEffect.Decoy);
                this._components.GameplayScreen.CollectibleEffectManager.RemoveEffect(effect);
            }
        }

        /// <summary>
        /// IsSlow and IsFast always read the player's state, even when the wrapped target is a
        /// decoy.
        /// </summary>
        public bool IsSlow()
        {
            TestSubject p = this._components.GameplayScreen.TestSubject;
            EStateType state = p.StateType;
            return (state == EStateType.Decelerating || state == EStateType.Hanging || state == EStateType.Sliding);
        } 

        /// <summary>
        /// Determines whether the player is currently accelerating.
        /// </summary>
        internal bool IsFast()
        {
            TestSubject p = this._components.GameplayScreen.TestSubject;
            EStateType state = p.StateType;
            return (state == EStateType.Accelerating);
        }

        #region IHavePosition Members

        public Vector2 Position
        {
            get { return _target.Position; }
            // Writes through to the wrapped target.
            set { _target.Position = value; }
        }

        #endregion
        public Body Body
        {
            get
            {
                if (this._target is TestSubject)
                {
                    return ((TestSubject) _target).Snowman.Body;
                }
                if (this._target is Decoy)
                {
                    return ((Decoy) _target).Body;
                }
                return null;
            }
        }

    }
}
