/*
 * Runs a bombardment hazard with three target markers that share the obstacle's allocated
 * positions, each marker on a different spot. Each target plays a marker transition for
 * BombDropTime seconds, then explodes and burns for BurnTime. While it burns it kills the chicken
 * if the chicken is within 60 visual units, and afterwards it moves to a random free spot and
 * starts again. The positions list is one pool shared by all targets: a target removes the spot it
 * takes and puts back the spot it leaves, so TargetPositions reports the spots not currently
 * occupied.
 */
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Allocators;
using Chicken.Textures;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Common.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Player;

namespace Chicken.Obstacles.Military
{
    class Bombardment : DestructibleObstacle
    {
        /// <summary>
        /// Init needs at least this many allocated positions, because each target takes one
        /// position out of the shared pool when it is constructed.
        /// </summary>
        private const int NumberOfTargets = 3;
        private readonly BombardmentTarget[] _targets = new BombardmentTarget[NumberOfTargets];

        /// <summary>
        /// Visual-space positions of the allocator results; this single list instance is handed to
        /// every target, which add to it and remove from it.
        /// </summary>
        private List<Vector2> _positions;

        #region Init
        public override void Init()
        {
            base.Init();

            _positions = AllocatorResult.Select((ares) => ares.WorldPosition.WorldToVisual()).ToList();

            var levelGen = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator;
            // A private Random seeded from one draw of the level generator, so all target choices
            // consume only a single value from the generator's sequence.
            var randForTargets = new Random(levelGen.Random.Next());
            for (int i = 0; i < _targets.Length; i++)
            {
                _targets[i] = new BombardmentTarget(Factory.SpriteSheet, i, _positions, randForTargets, this);
            }
        }
        #endregion Init

        #region Update
        public override void Update(GameTime time)
        {
            base.Update(time);

            foreach (var target in _targets)
            {
                target.Update(time);
            }
        }
        #endregion Update

        #region Drawing
        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);

            foreach (var target in _targets)
            {
                target.Draw(time);
            }
        }
        #endregion Drawing

        /// <summary>
        /// Neither explosive nor destroyable by impact: TryDestroyByImpact below always refuses.
        /// </summary>
        public override bool IsExplosive
        {
            get { return false; }
        }

        public override bool TryDestroyByImpact(EDestructionCause cause, Box2D.XNA.Contact contact)
        {
            return false;
        }

        public override List<Vector2> TargetPositions
        {
            get
            {
                return _positions;
            }
        }
    }

    class BombardmentTarget
    {
        /// <summary>
        /// How long a target stays burning after its explosion, the only window in which it can
        /// kill the chicken.
        /// </summary>
        readonly TimeSpan BurnTime = TimeSpan.FromSeconds(.6f);
        /// <summary>
        /// Seconds the marker transition runs before the bomb lands.
        /// </summary>
        const float BombDropTime = 3;

        private StaticSprite _sprite;
        private ISpriteSheet _sheet;
        private Transition1D _transition;
        private TimeSpan _burnRemainingTime;
        private bool _burning;
        /// <summary>
        /// Set once a kill has fired for the chicken's current stay inside the radius, so
        /// KillChicken is called once per entry and not on every frame.
        /// </summary>
        private bool _insideExplosionArea;
        private Random _rand;
        private Bombardment _parent;
        private List<Vector2> _freePositions;

        public int Index { get; protected set; }

        #region Init
        public BombardmentTarget(ISpriteSheet sheet, int index, List<Vector2> positions, Random rand, Bombardment parent)
        {
            Index = index;
            _parent = parent;
            _sheet = sheet;
            _sprite = _sheet.GetSprite("BombardmentTarget");
            _sprite.Origin = _sprite.UnscaledSize / 2.0f;
            _sprite.Alpha = 0;
            _transition = new Transition1D(1, .2f, TimeSpan.FromSeconds(BombDropTime));
            // Starts each transition at a random point of its duration so the targets explode at
            // staggered times; for example, a draw of 0.5 starts it 1.5 s in.
            _transition.CurrentTime = TimeSpan.FromSeconds(rand.NextDouble() * _transition.TotalTime.TotalSeconds);
            _burning = false;
            _freePositions = positions;
            _rand = rand;
            ChooseRandomPosition(true);
        }

        /// <summary>
        /// Outside the first call, it returns the current spot to the pool before drawing, so a
        /// target may land on the same spot again, then removes the drawn spot so no other target
        /// can take it.
        /// </summary>
        private void ChooseRandomPosition(bool isFirstTime = false)
        {
            if (!isFirstTime)
            {
                _freePositions.Add(_sprite.Position);
            }
            int positionToAssume = _rand.Next(_freePositions.Count);
            _sprite.Position = _freePositions[positionToAssume];
            _freePositions.RemoveAt(positionToAssume);
        }
        #endregion Init

        public void Update(GameTime time)
        {
            var testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            if (_burning)
            {
                // The check is in visual units, so the chicken's world position is converted
                // before comparing with the sprite position.
                if (Vector2.Distance(testSubject.Position.WorldToVisual(), _sprite.Position) < 60f)
                {
                    if (!_insideExplosionArea)
                    {
                        _parent.KillChicken();
                        _insideExplosionArea = true;
                    }
                }
                else
                {
                    _insideExplosionArea = false;
                }
                _burnRemainingTime -= time.ElapsedGameTime;

                // Burning ends once the remaining time drops below zero: the marker is reset to
                // invisible at scale 1, its transition restarts and it moves to a new spot.
                if (_burnRemainingTime.Ticks < 0)
                {
                    _burning = false;

                    _sprite.Alpha = 0;
                    _sprite.Scale = new Vector2(1);
                    _transition.Reinitialize();
                    ChooseRandomPosition(false);
                }
            }
            else
            {
                _transition.Update(time);
                // Scale follows the transition value and alpha follows its complement; a value of
                // 1 gives alpha 0, and 0.2 gives alpha 0.8.
                _sprite.Scale = new Vector2(_transition.Value);
                _sprite.Alpha = 1 - _transition.Value;

                // When the marker transition ends, the target switches to burning, arms the burn
                // timer and plays the explosion.
                if (_transition.IsFinished)
                {
                    _burning = true;
                    _burnRemainingTime = BurnTime;
                    ExplodeAt(_sprite.Position);
                }
            }
        }

        private void ExplodeAt(Vector2 explPos)
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            // The clip and sound play only for positions that pass IsOnScreen with margin 50; the
            // kill check in Update runs either way.
            if (explPos.IsOnScreen(gameplayScreen.Camera, 50))
            {
                gameplayScreen.AnimationsRenderer.AddActiveClip(
                    "explosion",
                    explPos, false, _sheet,
                    "particle_4"
                    );
                GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.Explosion);
            }
        }

        #region Drawing
        public void Draw(GameTime time)
        {
            // The marker is hidden while burning, leaving the explosion clip as the visible part.
            if (!_burning)
            {
                _sprite.Draw(time);
            }
        }
        #endregion Drawing
    }
}
