/*
 * For five seconds, deploys a Decoy near the player's snowman and points every IFollower among the
 * screen's random components at it. Update and Draw forward to the decoy while it exists.
 * EndEffect disposes the decoy and points all followers back at the test subject, both random
 * components and obstacles in every level chunk module. DoubleEffect replaces the decoy with a
 * fresh one. GetCurrentTarget returns a target built from the test subject.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using Chicken.Obstacles;

namespace Chicken.Effects.Military
{
    class DecoyEffect : CollectibleEffect
    {
        #region Fields and properties
        private GameComponents _components = GameComponents.Instance;
        private Decoy _decoy;

        /// <summary>
        /// Holds the decoy target while the effect runs and is set to null by EndEffect.
        /// </summary>
        public FollowerTarget DecoyTarget;
        const float DistanceToChicken = 50;
        public const float ActiveRadius = 800;

        public override EEffect Name
        {
            get { return EEffect.Decoy; }
        }

        public override System.TimeSpan Duration
        {
            get { return System.TimeSpan.FromSeconds(5); }
        }

        #endregion

        #region Methods

        public override void StartEffect()
        {
            
            base.StartEffect();
            DeployDecoy();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);

            if (_decoy != null)
            {
                _decoy.Update(time);
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();

            // EndEffect expects StartEffect to have deployed a decoy, because _decoy is
            // dereferenced without a check.
            _decoy.Dispose();
            _decoy = null;

            // A single FollowerTarget instance is shared by every follower being reset.
            var followers = _components.GameplayScreen.RandomComponents.OfType<IFollower>();
            var target = new FollowerTarget(_components.GameplayScreen.TestSubject);
            foreach (var follower in followers)
            {
                follower.Target = target;
            }

            // Obstacle followers inside level modules are reset as well, although DeployDecoy only
            // redirects followers among the random components.
            foreach (var chunk in _components.GameplayScreen.EnvironmentLevel.LevelChunks)
            {
                foreach (var module in chunk.Modules)
                {
                    foreach (var follower in module.Obstacles.OfType<IFollower>())
                    {
                        follower.Target = target;
                    }
                }
            }

            DecoyTarget = null;
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();
            // The old decoy's body is removed before DeployDecoy creates a replacement and
            // retargets the followers.
            _decoy.Dispose();
            DeployDecoy();
        }
        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            base.Draw(time);

            if (_decoy != null)
            {
                _decoy.Draw(time);
            }
        }

        private void DeployDecoy()
        {
            var decoySprite = SpriteSheet.GetSprite("Decoy");

            _decoy = new Decoy(_components.GameplayScreen.TestSubject.Snowman, decoySprite, DistanceToChicken);
            var target = new FollowerTarget(_decoy);
            var followers = _components.GameplayScreen.RandomComponents.OfType<IFollower>();
            foreach (var follower in followers)
            {
                follower.Target = target;
            }
            DecoyTarget = target;
        }

        /// <summary>
        /// The followerPosition argument is not read; the result is always a new target built from
        /// the test subject.
        /// </summary>
        public static FollowerTarget GetCurrentTarget(Vector2 followerPosition)
        {
            FollowerTarget target;

            var gps = GameComponents.Instance.GameplayScreen;
            target = new FollowerTarget(gps.TestSubject);
            
            return target;
        }

        #endregion
    }
}
