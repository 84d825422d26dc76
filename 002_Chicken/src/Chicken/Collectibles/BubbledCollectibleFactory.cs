/*
 * A collectible factory that puts another factory's item inside a bubble. Its name is its own,
 * while evilness, effects, size and edibility come from the wrapped factory, which is looked up by
 * name on first use. AddInLevel lets the wrapped factory place its item, wraps that item in a
 * BubbledCollectible tagged with this factory, and places the bubble at the same position.
 * AffectPlayer runs the base step and then the wrapped factory's.
 */
using System;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Environment;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    class BubbledCollectibleFactory : CollectibleFactory
    {
        /// <summary>
        /// The factory of the wrapped collectible.
        /// Initialize lazily, because the CollectibleFactory.ByName is not
        /// yet initialized at the time this class is constructed.
        /// </summary>
        private CollectibleFactory _wrappedFactory;
        private CollectibleFactory WrappedFactory
        {
            get
            {
                // The lookup result is cached on the first read, so later reads skip ByName.
                return _wrappedFactory ?? (_wrappedFactory = CollectibleFactory.ByName[_wrappedName]);
            }
        }

        private ECollectible _name;
        private ECollectible _wrappedName;

        public BubbledCollectibleFactory(ECollectible name, ECollectible wrapped)
        {
            _wrappedName = wrapped;
            _name = name;
        }

        public override bool IsEvil
        {
            get { return WrappedFactory.IsEvil; }
        }

        public override ECollectible Name
        {
            get { return _name; }
        }

        public override EEffect[] Effects
        {
            get { return WrappedFactory.Effects; }
        }

        public override Microsoft.Xna.Framework.Vector2 DesiredSize
        {
            get { return WrappedFactory.DesiredSize; }
        }

        public override bool IsEdible
        {
            get { return WrappedFactory.IsEdible; }
        }

        public override void LoadContent(Textures.ISpriteSheet spriteSheet)
        {
            // The bubble draws its "big_bubble" sprite from this sheet, and the wrapped factory is
            // given the same sheet.
            SpriteSheet = spriteSheet;
            WrappedFactory.LoadContent(spriteSheet);
        }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            base.AffectPlayer(time, ilc);
            WrappedFactory.AffectPlayer(time, ilc);
        }

        public override InLevelCollectible AddInLevel(Microsoft.Xna.Framework.Vector2 pos, Environment.BlockModule bm)
        {
            var collectible = WrappedFactory.AddInLevel(pos, bm);
            var bubble = new BubbledCollectible(collectible);
            // This must be set before AddInLevel, because the bubble reads Collectible.SpriteSheet
            // there to get its sprite.
            bubble.Collectible = this;

            bubble.AddInLevel(pos, bm);

            return bubble;
        }
    }
}
