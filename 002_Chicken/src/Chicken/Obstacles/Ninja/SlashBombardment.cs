/*
 * Creates two slash targets over the allocated positions and forwards Update, drawing and removal
 * to each. The list of free positions and one shared random source are passed to every target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Effects;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Screens.Gameplay;
using Chicken.Extensions;

namespace Chicken.Obstacles.Ninja
{
    class SlashBombardment : InLevelObstacle
    {
        private const int NumberOfSlashes = 2;
        private List<Vector2> _freePositions;
        private List<SlashTarget> _targets = new List<SlashTarget>();

        public override void Init()
        {
            // Every allocated position is converted to visual space; the same list instance goes
            // to both targets.
            _freePositions = AllocatorResult.Select(ares => ares.WorldPosition.WorldToVisual()).ToList();

            var rnd = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random;
            // The level generator is drawn once to seed a separate Random, so the targets' further
            // draws do not advance the level's generator.
            var rndS = new Random(rnd.Next());

            for (var i = 0; i < 2; i++)
            {
                var tgt = new SlashTarget(Factory.SpriteSheet, _freePositions, rndS, this);
                _targets.Add(tgt);
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            foreach (var target in _targets)
                target.Update(time);
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            foreach (var target in _targets)
                target.Draw(time);
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            foreach (var target in _targets)
                target.RemoveAndDestroy();
            // Clearing the list stops further Update or DrawBehind calls reaching removed targets.
            _targets.Clear();
        }
    }
}
