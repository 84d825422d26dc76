/*
 * Replaces corn in the level with FrankenCorn collectibles for ten seconds, with priority 90.
 * ReplaceCorn removes the original edible from its module, destroys it, and adds a FrankenCorn at
 * the same visual position. Each FrankenCorn moves along a butterfly curve: Update advances the
 * curve and stores its value as an offset from a base position. The three position properties keep
 * the position equal to base plus offset.
 */
using System;
using Chicken.Effects.Common;
using Chicken.Collectibles;
using Jalnonor.Games.Common.Utils;
using Chicken.Environment;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Chicken.Textures;

namespace Chicken.Effects.Cemetery
{
    class FrankenCornEffect : CornReplacer
    {
        /// <summary>
        /// One generator shared by all replacements, so each FrankenCorn gets its own random curve
        /// argument.
        /// </summary>
        private Random _rand = new Random();
        public override EEffect Name
        {
            get
            {
                return EEffect.FrankenCorn;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        public override int Priority
        {
            get
            {
                return 90;
            }
        }

        protected override void ReplaceCorn(InLevelCollectible ilc)
        {
            // The original is removed from the module's edibles before the new one is added to the
            // same list.
            ilc.BlockModule.Edibles.Remove(ilc);
            ilc.RemoveAndDestroy();
            FrankenCorn franken = new FrankenCorn(_rand);
            franken.Collectible = CollectibleFactory.ByName[ECollectible.FrankenCornCorn];
            // AddInLevel takes visual coordinates, so the world position is converted back.
            franken.AddInLevel(ilc.Position.WorldToVisual(), ilc.BlockModule);
            ilc.BlockModule.Edibles.Add(franken);
        }
    }

    class FrankenCorn : InLevelCollectible
    {
        private ButterflyCurve _butterfly;
        private Vector2 _offset;
        private Vector2 _basePosition;

        public FrankenCorn(Random rand)
        {
            // The curve runs from 0 to 2π over ten seconds around the origin; its last argument is
            // a random value in [0, 1).
            _butterfly = new ButterflyCurve(0, MathHelper.TwoPi, TimeSpan.FromSeconds(10), Vector2.Zero, 0.45f, (float)rand.NextDouble());
        }

        public override void AddInLevel(Vector2 pos, BlockModule module)
        {
            base.AddInLevel(pos, module);
            // Captures the placed position as the anchor; the offset is still zero at this point.
            _basePosition = Position;
        }

        public Vector2 Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                base.Position = _basePosition + value;
            }
        }

        public Vector2 BasePosition
        {
            get
            {
                return _basePosition;
            }
            set
            {
                _basePosition = value;
                base.Position = _basePosition + Offset;
            }
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                // Moving the collectible from outside shifts the anchor and keeps the current
                // offset. For example, Position (10,5) with Offset (1,1) gives BasePosition (9,4).
                _basePosition = value - Offset;
            }
        }

        public override void Update(GameTime time)
        {
            _butterfly.Update(time);
            // Assigning Offset moves the collectible to the base position plus the new curve
            // value.
            Offset = _butterfly.Value;
        }
    }
}
