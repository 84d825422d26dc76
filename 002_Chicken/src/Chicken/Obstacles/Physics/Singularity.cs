/*
 * Runs a singularity that, on contact with a chicken that is not immaterial, pulls the snowman
 * body from its current center to the singularity's circle center over CenterTransitionDuration
 * and then kills the chicken. A _hit flag keeps one contact from restarting the pull, and the
 * end-contact handler clears it. That handler is subscribed in Init and unsubscribed in
 * RemoveAndDestroy.
 */
using Box2D.XNA;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;
using Chicken.Obstacles.Allocators;
using Chicken.Textures;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Chicken.Extensions;

namespace Chicken.Obstacles.Physics
{
    class Singularity : InLevelObstacle
    {
        private bool _enteredDangerArea;
        private Vector2 _sCenter;
        private Transition2D _transToSingularityCenter;
        private bool _hit;

        static readonly TimeSpan CenterTransitionDuration = TimeSpan.FromSeconds(.15f);

        #region Public Interface
        GameComponents _components = GameComponents.Instance;

        public override void Init()
        {
            SetupAsAnimatedClip("Motions\\OCEC\\singularity", "large_twir2");

            // Subscribes to the end-contact event so _hit can be cleared when the chicken leaves
            // and a later contact can start another pull.
            _components.GameplayScreen.ContactListener.EndContactEvent += ContactListener_EndContactEvent;
        }

        void ContactListener_EndContactEvent(Contact c)
        {
            if (c.InvolvesBodies(Bodies) && c.IsChickenContact(GameComponents.Instance))
            {
                _hit = false;
            }
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            if (!this._components.GameplayScreen.TestSubject.IsImmaterial)
            {
                if (!_hit)
                {
                    _hit = true;
                    _enteredDangerArea = true;
                    Vector2 v0 = _components.GameplayScreen.TestSubject.Snowman.Body.GetWorldCenter();
                    // The first fixture's shape must be a CircleShape; its local center is turned
                    // into a world point through the body.
                    _sCenter = Bodies[0].GetWorldPoint((Bodies[0].GetFixtureList().GetShape() as CircleShape)._p);
                    // The pull runs for 0.15 s, from the snowman's world center to the
                    // singularity's center.
                    _transToSingularityCenter = new Transition2D(v0, _sCenter, CenterTransitionDuration);
                }
            }
            else
            {
                _hit = false;
            }
            
        }
        #endregion

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (_enteredDangerArea)
            {
                Body head = _components.GameplayScreen.TestSubject.Snowman.Body;

                _transToSingularityCenter.Update(time);
                // Setting the position directly each frame overrides the physics movement during
                // the pull.
                head.Position = _transToSingularityCenter.Value;

                if (_transToSingularityCenter.IsFinished)
                {
                    KillChicken();
                    _enteredDangerArea = false;
                }
            }
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            // Unsubscribes so the screen's contact listener no longer calls this removed obstacle.
            _components.GameplayScreen.ContactListener.EndContactEvent -= ContactListener_EndContactEvent;
        }
    }
}
