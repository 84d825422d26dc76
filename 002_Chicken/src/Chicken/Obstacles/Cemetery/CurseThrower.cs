/*
 * Runs an animated tower that throws a spinning curse each time its animation peaks. A chicken
 * that touches the curse while it is visible receives a random evil collectible's effect, and a
 * chicken that touches the tower dies. Init mirrors the launch offset and velocity for the
 * placement's rotation and inversion and creates a kinematic sensor body for the curse. The clip's
 * peak only sets a flag, and Update re-launches the curse from that flag. The global contact
 * listener handles both the curse and the tower hits, and RemoveAndDestroy unsubscribes from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Cemetery
{
    public class CurseThrower : InLevelObstacle
    {
        #region Fields

        private List<CollectibleFactory>  _cursesToThrow;
        private int _selectedCurse;
        private GameComponents _components = GameComponents.Instance;
        private StaticSprite _curseSprite;
        private Random _rand;
        /// <summary>
        /// Converted from visual to world units, then rotated and mirrored in Init to match the
        /// placement.
        /// </summary>
        private Vector2 _curseBodyStartOffset = new Vector2(85, -10).VisualToWorld();
        private Body _curseBody;
        /// <summary>
        /// Hides the curse until the first animation peak launches it, and again after it hits
        /// something.
        /// </summary>
        private bool _isCurseHidden = true;
        /// <summary>
        /// World-unit velocity before rotation and mirroring. A kinematic body moves at this
        /// velocity without being affected by gravity.
        /// </summary>
        private Vector2 _curseLinearVelocity = new Vector2(7, -1);
        private float _curseAngularVelocity = 1.8f;

        private bool _resetCurse;
        #endregion

        #region Properties

        CollectibleFactory SelectedCurse
        {
            get
            {
                return _cursesToThrow[_selectedCurse];
            }
        }
        #endregion

        #region InLevelObstacle Impl

        public override void Init()
        {

            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            var animatedClip = SetupAsAnimatedClip("Motions/OCEC/tower", "tower", 2.45f);
            // Starts the animation at a point given by InitialPhase, so towers placed together do
            // not throw in unison.
            animatedClip.ClipRenderer.Timer = InitialPhase * animatedClip.ClipRenderer.Clip.Duration;
            animatedClip.SpriteEffects = FirstAresIsInverse ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            animatedClip.PeakReached += clip_PeakReached;

            IChunkConfigProducer chunkConfigProducer = gameplayScreen.Experiment.ChunkConfigProducer;
            GeneratorConfig config = chunkConfigProducer.GetConfig(gameplayScreen.EnvironmentLevel.ChickenChunkID);
            // Only factories with positive Evilness that are allowed in random generation can be
            // thrown.
            _cursesToThrow = config.CollectibleFactories.Where(coll =>
                {
                    var set = config.CollectibleSettings[coll.Name];
                    return set.Evilness > 0 && !set.DoNotRandomlyGenerate;
                }).ToList();
            _rand = new Random();
            _curseSprite = new StaticSprite();
            _curseSprite.Alpha = 1.0f;
            _curseSprite.Color = Color.White;
            _components.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;

            // Applies the negated rotation for inverse placements because the X mirroring below
            // flips the rotation's direction again.
            var rotMatrix = Matrix.CreateRotationZ(FirstAresIsInverse ? -FirstAresRotation : FirstAresRotation);
            _curseBodyStartOffset = Vector2.Transform(_curseBodyStartOffset, rotMatrix);
            _curseLinearVelocity = Vector2.Transform(_curseLinearVelocity, rotMatrix);
            if (FirstAresIsInverse)
            {
                _curseBodyStartOffset.X *= -1;
                _curseLinearVelocity.X *= -1;
                _curseAngularVelocity *= -1;
            }

            CreateCurseBody();
            _isCurseHidden = true;
        }

        void clip_PeakReached()
        {
            _resetCurse = true;
        }

        
        /// <summary>
        /// Contacts are counted as thrower contacts whenever Bodies[0] is involved, and those take
        /// the branch that can kill the chicken.
        /// </summary>
        void ContactListener_BeginContactEvent(Contact c)
        {
            bool isChicken = c.IsChickenContact(_components);
            bool isThrower = c.InvolvesBody(Bodies[0]);
            if (c.InvolvesBody(_curseBody) && !isThrower)
            {
                // Applies the curse only while it is visible, so a hidden curse that passes
                // through the chicken has no effect.
                if (isChicken && !_isCurseHidden)
                {
                    ApplyCurse();
                }

                // hide curse only if it collided with something else and not a sensor
                if (!c.GetFixtureA().IsSensor() || !c.GetFixtureB().IsSensor())
                {
                    _isCurseHidden = true;
                }
            }
            else if (isThrower)
            {
                if (isChicken)
                {
                    KillChicken();
                }
            }

        }

        private void CreateCurseBody()
        {
            // A kinematic body follows its set velocity and ignores forces, so the curse flies in
            // a straight line while it spins.
            var bdef = new BodyDef
            {
                type = BodyType.Kinematic,
                fixedRotation = false,
                userData = "CurseThrowerCurse"
            };
            _curseBody = _components.GameplayScreen.World.CreateBody(bdef);

            var fdef = new FixtureDef();
            var shape = new PolygonShape();
            // A half-extent of 25 visual units gives a 50 by 50 box, matching the sprite's 50 by
            // 50 on-screen size.
            float dim = 25.ToWorld();
            shape.SetAsBox(dim, dim);
            fdef.density = 200.0f;
            fdef.shape = shape;
            fdef.isSensor = true;
            _curseBody.CreateFixture(fdef);
            Bodies.Add(_curseBody);
        }

        private void ApplyCurse()
        {
            // Applies the selected factory's effect to the player directly instead of spawning a
            // collectible.
            SelectedCurse.AffectPlayer(_components.GameplayScreen.PlayTime,null);
        }

        private void ResetCurse()
        {
            _resetCurse = false;
            SelectCurse();
            ResetCurseBody();
            // Makes the curse visible again so it can hit the chicken and be drawn.
            _isCurseHidden = false;
        }

        private void ResetCurseBody()
        {
            _curseBody.Position = (this.FirstAresWorldPosition + _curseBodyStartOffset);
            _curseBody.SetLinearVelocity(_curseLinearVelocity);
            _curseBody.SetAngularVelocity(_curseAngularVelocity);
            _curseBody.Rotation = 0;
            SelectCurse();
        }

        private void SelectCurse()
        {
            // Requires at least one throwable curse, because the selected index is used to read
            // the list.
            _selectedCurse = _rand.Next(_cursesToThrow.Count);
            string spriteName = SelectedCurse.Name.ToString();
            _curseSprite.CurrentTexture = Factory.SpriteSheet.GetTexture(spriteName);
            _curseSprite.SourceRect = Factory.SpriteSheet.GetRectangle(spriteName);
            // Scales any texture to 50 by 50 pixels. For example, an unscaled 100 by 80 sprite
            // gets a scale of (0.5, 0.625).
            _curseSprite.Scale = new Vector2(50f) / _curseSprite.UnscaledSize;
            // A centered origin makes the sprite rotate around the body's position.
            _curseSprite.Origin = _curseSprite.UnscaledSize / 2f;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (_resetCurse)
            {
                ResetCurse();
            }

            // The sprite follows the kinematic body every frame, converted from world to visual
            // units.
            _curseSprite.Position = _curseBody.Position.WorldToVisual();
            _curseSprite.Rotation = _curseBody.Rotation;
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            if (!_isCurseHidden)
            {
                _curseSprite.Draw(time);
            }
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;
        }
        #endregion
    }
}
