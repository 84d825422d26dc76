/*
 * Runs one wormhole: a non-looping clip plays while a collectible grows, spins and shrinks on
 * eight-second curves at the same spot. Each Update advances the clip, then, unless the
 * collectible was taken, tests for the chicken and advances both curves. Touching the grown
 * collectible applies its factory's effect to the player and hides it until the cycle ends. When
 * the clip stops, everything restarts at a random free position with a randomly chosen factory,
 * and the vacated spot goes back into the free list.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Microsoft.Xna.Framework;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Textures;

namespace Chicken.Obstacles.Physics
{
    class OneWormhole
    {
        /// <summary>
        /// The collectible can only be hit while the scale curve is at least 0.2, between its ramp
        /// at 2.5–3 s and its drop at 7.5–8 s.
        /// </summary>
        private const float CollectibleScaleThreshold = 0.2f;

        private StaticSprite _collectibleSprite;
        private CurveTransition _collectibleScaleTransition;
        private CurveTransition _collectibleRotationTransition;

        private float _collectibleScaleMultiplier;
		private CollectibleFactory _collectibleFactory;
		private List<Vector2> _freePositions;
		private List<CollectibleFactory> _collectibleFactories;
		private bool _isCollectibleTaken;
		private Random _rand;

        private ClipRenderer _clip;

        public CollectibleFactory CollectibleFactory
        {
            get { return _collectibleFactory; }
            set
            {
                _collectibleFactory = value;

                string name = value.Name.ToString();
                _collectibleSprite.CurrentTexture = value.SpriteSheet.GetTexture(name);
                _collectibleSprite.SourceRect = value.SpriteSheet.GetRectangle(name);

                // Makes the collectible 50 units wide at full curve scale; a texture 100 units
                // wide gets a multiplier of 0.5.
                _collectibleScaleMultiplier = 50f / _collectibleSprite.UnscaledSize.X;
                _collectibleSprite.Origin = _collectibleSprite.UnscaledSize / 2;
                // Starts at zero scale so a newly chosen collectible does not appear before the
                // curve sets its scale.
                _collectibleSprite.Scale = new Vector2(0f);
            }
        }

	    Vector2 _position;
	    public Vector2 Position {
			get {
				return _position;
			}
			set {
				_position = value;

				// Keeps the clip and the collectible at the same spot; the constructor writes
				// _position directly because _clip does not exist yet there.
				_clip.DrawPosition = value;
				_collectibleSprite.Position = value;
			}
	    }

	    public OneWormhole(ISpriteSheet sheet, Vector2 position, List<Vector2> freePositions, List<CollectibleFactory> collectibleFactories, Random rand)
        {
			_freePositions = freePositions;
			_collectibleFactories = collectibleFactories;
			_rand = rand;
            _collectibleSprite = new StaticSprite();
            _collectibleSprite.Position = position;
            _position = position;
            _isCollectibleTaken = false;

		    GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            var clip = new ClipRenderer(gameplayScreen.AnimationsRenderer.ClipsLibrary["OCEC/wormhole"]);
            clip.DrawPosition = position;
            clip.Loopable = false;
            clip.LoadContent(sheet, "white_spots");
            clip.SpeedMultiplier = 0.5f;
            _clip = clip;

            // Scale stays 0 until 2.5 s, reaches 1 by 3 s, holds until 7.5 s and returns to 0 at 8
            // s.
            _collectibleScaleTransition = new CurveTransition(8f, new[]
                    {
                        new CurveKey(0f, 0),
                        new CurveKey(2.5f, 0f),
                        new CurveKey(3f, 1),
                        new CurveKey(7.5f, 1),
                        new CurveKey(8f, 0),
                    });

            // Spins four full turns while growing and unwinds them while shrinking, using the same
            // key times as the scale curve.
            _collectibleRotationTransition = new CurveTransition(8f, new[]
                    {
                        new CurveKey(0f, 0),
                        new CurveKey(2.5f, 0),
                        new CurveKey(3f, MathHelper.TwoPi * 4),
                        new CurveKey(7.5f, MathHelper.TwoPi * 4),
                        new CurveKey(8f, 0),
                    });

            SetInitialTime();
            ChooseNewCollectibleFactory();
        }

        private void SetInitialTime()
        {
            // A random start between 0 and 2 s desynchronizes wormholes; the collectible stays
            // hidden because the scale curve is 0 until 2.5 s.
            float initialTime = (float)_rand.NextDouble() * 2f;
            _clip.Timer = initialTime;
            _collectibleScaleTransition.CurrentSeconds = initialTime;
            _collectibleRotationTransition.CurrentSeconds = initialTime;
        }

        public void Update(GameTime time)
        {
            UpdateWormhole(time);
            UpdateCollectible(time);

            // The clip does not loop, so Stopped marks the end of one cycle and triggers the
            // restart.
            if (_clip.Stopped)
            {
                ResetTransitions();
            }
        }

        private void ResetTransitions()
        {
            _isCollectibleTaken = false;
            _clip.Timer = 0;
            _clip.Stopped = false;
            _collectibleScaleTransition.Reinitialize();
            _collectibleRotationTransition.Reinitialize();

            ChooseNewPosition();
            ChooseNewCollectibleFactory();
        }

        private void ChooseNewCollectibleFactory()
        {
            CollectibleFactory = _collectibleFactories[_rand.Next(_collectibleFactories.Count)];
        }

        private void ChooseNewPosition()
        {
            // Swaps spots: the chosen position leaves the list and the current one is added back,
            // so the list keeps its size. An empty list makes the indexer throw.
            Vector2 next = _freePositions[_rand.Next(_freePositions.Count)];
            Vector2 curr = Position;
            Position = next;
            _freePositions.Remove(next);
            _freePositions.Add(curr);
        }

        private void UpdateWormhole(GameTime time)
        {
            _clip.Update(time.ElapsedSeconds(), null);
        }

        private void UpdateCollectible(GameTime time)
        {
            // While taken, both curves freeze; they restart from the beginning only when
            // ResetTransitions runs after the clip ends.
            if (_isCollectibleTaken)
            {
                return;
            }

            // Runs before the curves update, so the test uses the previous frame's scale.
            TestChickenHit();

            _collectibleScaleTransition.Update(time);
            _collectibleRotationTransition.Update(time);

            float scale = _collectibleScaleTransition.Value;
            _collectibleSprite.Scale = new Vector2(scale * _collectibleScaleMultiplier);
            _collectibleSprite.Rotation = _collectibleRotationTransition.Value;
        }

        private void TestChickenHit()
        {
            if (_collectibleScaleTransition.Value < CollectibleScaleThreshold)
            {
                return;
            }

		    GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            TestSubject chick = gameplayScreen.TestSubject;
            // Hit radius in visual units is 30 times the sprite scale plus the chicken's scaled
            // body radius; at scale 0.5 that is 15 plus the chicken radius.
            bool hit = Vector2.Distance(chick.Position.WorldToVisual(), _collectibleSprite.Position) 
                < 30 * _collectibleSprite.Scale.X + (chick.Snowman.BodyDefaultRadius * chick.Snowman.Scale).ToVisual();
            if (hit)
            {

				_isCollectibleTaken = true;
	            _collectibleFactory.AffectPlayer(gameplayScreen.PlayTime, null);
			}
        }

        public void Draw(GameTime time)
        {
            _clip.Draw();

            if (!_isCollectibleTaken)
            {
                _collectibleSprite.Draw(time);
            }
        }
    }
}
