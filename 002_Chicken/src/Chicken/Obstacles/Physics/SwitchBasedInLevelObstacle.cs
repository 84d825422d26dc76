/*
 * Puts another in-level obstacle that implements IElectricityBased behind a switch the chicken can
 * hit. Each hit toggles the wrapped obstacle's electricity, slides the red switch part, plays a
 * sound, gives a bonus when the power goes off, and raises a static event with running on/off
 * counts. The wrapper passes placement, updates, drawing and removal on to the wrapped obstacle.
 * It also draws a wire sprite from the switch to the wrapped obstacle's connection point.
 * ElectricalWire builds a chain of sensor physics pieces hung between two static anchors, and the
 * factory builds switch-plus-obstacle pairs.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Factories;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Chicken.Environment;
using Math = System.Math;

namespace Chicken.Obstacles.Physics
{
    internal class SwitchBasedInLevelObstacle : InLevelObstacle, IElectricityBased
    {
        private GameComponents _components = GameComponents.Instance;
        private bool _isSwitchEnabled = true;
        private InLevelObstacle _switchedIlo;
        private IElectricityBased _electricityBasedIlo;
        private StaticSprite _switchBaseSprite;
        private StaticSprite _switchRedSprite;
        private StaticSprite _wire;

        private Vector2 _redMoveDir;

        private const int SwitchOffBonusPoints = 50;

        private const float PressedOffset = 3;
        private const float ReleasedOffset = 11;

        private bool _verticalWire;
        private int _toggleOnCount;
        private int _toggleOffCount;

        public SwitchBasedInLevelObstacle(InLevelObstacle switchedIlo)
        {
            _switchedIlo = switchedIlo;
            // The cast throws InvalidCastException unless switchedIlo implements
            // IElectricityBased; both fields then refer to the same object.
            _electricityBasedIlo = (IElectricityBased)switchedIlo;
        }

        public override void AddInLevel(AllocatorResult[] ares, BlockModule bm, float phase)
        {
            // ares[0] belongs to the switch and ares[1..] go to the wrapped obstacle; for example,
            // three results give the wrapped obstacle two. The base still receives the full array.
            // ares must hold at least one entry.
            AllocatorResult[] ares2 = new AllocatorResult[ares.Length - 1];
            for (int i = 1; i < ares.Length; i++)
            {
                ares2[i - 1] = ares[i];
            }
            _switchedIlo.AddInLevel(ares2, bm, phase);
            base.AddInLevel(ares, bm, phase);
        }

        public override void Init()
        {
            _switchBaseSprite = SetupAsStaticSpriteIlo();

            // Electricity starts on, and this must be set before PositionSwitchRed, which reads it
            // to choose ReleasedOffset.
            _electricityBasedIlo.IsElectricityOn = true;

            _switchRedSprite = SetupSwitchRed();
            PositionSwitchRed();
            // The red part goes at the front of BgRenderElements, ahead of anything added there so
            // far.
            BgRenderElements.Insert(0, _switchRedSprite);

            // Ending contact is what re-arms the switch after a hit; see OnHit.
            _components.GameplayScreen.ContactListener.EndContactEvent += ContactListener_EndContactEvent;

            // Runs in world units from the switch's first allocation to the wrapped obstacle's
            // wire connection point.
            Vector2 wireVector = -FirstAres.WorldPosition + _electricityBasedIlo.WireConnectionPoint;
            _verticalWire = Math.Abs(wireVector.X) < 3; // because we don't allow very little rotations for the switch in this way
            string wireSpriteName = _verticalWire ? "VerticalWire" : "HorizontalWire";
            _wire = Factory.SpriteSheet.GetSprite(wireSpriteName);
            float wLen = wireVector.Length().ToVisual();
            _wire.Position = FirstAresWorldPosition.WorldToVisual();
            // Stretches the sprite along X to the wire's visual length; for example, a
            // 10-unit-wide sprite and a 50-unit wire give a scale of (5, 1).
            _wire.Scale = new Vector2(wLen / _wire.UnscaledSize.X, 1);
            // The 0.001 nudge keeps X non-zero, so a purely vertical vector (0, 5) gives an angle
            // just under π/2.
            float wRot = (float)Math.Atan2(wireVector.Y, wireVector.X + 0.001f); // direction from start to end
            _wire.SetProperties(Vector2.Zero, wRot, FirstAresIsInverse);
        }

        private StaticSprite SetupSwitchRed()
        {
            StaticSprite sprite = Factory.SpriteSheet.GetSprite("SwitchRed");

            // When the allocation is inverse, the slide direction turns by an extra π; rotation 0
            // then gives _redMoveDir (-1, 0) instead of (1, 0). The sprite keeps FirstAresRotation
            // but is flipped vertically and pivots on its right edge.
            float rotation = FirstAresIsInverse ? MathHelper.Pi + FirstAresRotation : FirstAresRotation;

            Matrix rMatrix = Matrix.CreateRotationZ(rotation);

            _redMoveDir = Vector2.Transform(Vector2.UnitX, rMatrix);

            sprite.Origin = new Vector2(FirstAresIsInverse ? sprite.UnscaledSize.X : 0,
                                        sprite.UnscaledSize.Y / 2);
            sprite.Rotation = FirstAresRotation;
            sprite.SpriteEffects = FirstAresIsInverse ? SpriteEffects.FlipVertically : SpriteEffects.None;

            return sprite;
        }

        private void PositionSwitchRed()
        {
            // On power the red part sits 11 units out along _redMoveDir, and off power 3 units
            // out; for example, base (100, 50) with direction (1, 0) gives (111, 50) when on.
            float moveFactor = _electricityBasedIlo.IsElectricityOn ? ReleasedOffset : PressedOffset;
            _switchRedSprite.Position = _switchBaseSprite.Position + _redMoveDir * moveFactor;
        }

        /// <summary>
        /// Flips the wrapped obstacle's power, then moves the red part to match.
        /// </summary>
        public void ToggleSwitch()
        {
            _components.Audio.Gameplay.PlaySound(GameplaySounds.Switch);
            _electricityBasedIlo.IsElectricityOn = !_electricityBasedIlo.IsElectricityOn;
            PositionSwitchRed();

            if (_electricityBasedIlo.IsElectricityOn)
                _toggleOnCount++;
            else
            {
                _toggleOffCount++;
                GameplayScreen gs = _components.GameplayScreen;
                // The bonus is given only on switching off, placed at the switch's position
                // converted to screen coordinates.
                gs.ScoreKeeper.GiveBonusScore(SwitchOffBonusPoints, gs.Camera.WorldToScreen(FirstAresWorldPosition.WorldToVisual()));
            }

            // The event is static, so a subscriber hears toggles from every switch, while the
            // counts it receives belong to the instance that fired.
            if (SwitchToggled != null)
            {
                SwitchToggled(this, new SwitchToggledEventArgs
                    {
                        ToggleOnCount = _toggleOnCount,
                        ToggleOffCount = _toggleOffCount,
                        On = _electricityBasedIlo.IsElectricityOn
                    });
            }
        }

        public static event EventHandler<SwitchToggledEventArgs> SwitchToggled;

        private void ContactListener_EndContactEvent(Contact c)
        {
            // Re-arms the switch only when the chicken stops touching one of this obstacle's own
            // bodies.
            if (c.IsChickenContact(_components) && c.InvolvesBodies(Bodies))
            {
                _isSwitchEnabled = true;
            }
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            // Debounce: a touch toggles the switch at most once, and later hits are ignored until
            // the chicken's contact ends.
            if (_isSwitchEnabled)
            {
                _isSwitchEnabled = false;
                ToggleSwitch();
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // The wrapped obstacle is not updated by the game on its own, so the wrapper drives it
            // after its own update.
            _switchedIlo.Update(time);
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            _switchedIlo.DrawBehind(time);
        }

        public override void DrawInFrontOfChicken(GameTime time)
        {
            base.DrawInFrontOfChicken(time);

            // The wire is drawn after the switch's front layer and before the wrapped obstacle's.
            _wire.Draw(time);

            _switchedIlo.DrawInFrontOfChicken(time);
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            _switchedIlo.RemoveAndDestroy();
        }

        #region IElectricityBased Members

        /// <summary>
        /// These members expose the wrapped obstacle's power state through the switch. The switch's
        /// own WireConnectionPoint is Vector2.Zero.
        /// </summary>
        public bool IsElectricityOn
        {
            get { return _electricityBasedIlo.IsElectricityOn; }
            set { _electricityBasedIlo.IsElectricityOn = value; }
        }

        public Vector2 WireConnectionPoint
        {
            get { return Vector2.Zero; }
        }

        public void DisableElectricityPermanently()
        {
            _electricityBasedIlo.DisableElectricityPermanently();
        }

        #endregion
    }

    #region ElectricalWire

    /// <summary>
    /// A wire built as a chain of dynamic sensor pieces joined end to end by revolute joints,
    /// hanging between two static anchors. Callers must call Update each frame to keep the sprites
    /// on the bodies.
    /// </summary>
    internal class ElectricalWire
    {
        private class WirePiece
        {
            private Body _body;
            private StaticSprite _sprite;

            public Body Body { get { return _body; } }

            public WirePiece(ISpriteSheet sheet, float wLen)
            {
                CreateSprite(sheet, wLen);
                CreateBody(wLen);
            }

            private void CreateSprite(ISpriteSheet sheet, float wLen)
            {
                _sprite = sheet.GetSprite("Wire");
                // The centre origin matches the body's centre, so copying the body position in
                // Update lines the sprite up.
                _sprite.Origin = _sprite.UnscaledSize / 2;
                float visLen = Box2DExtensions.ToVisual(wLen);
                _sprite.Scale = new Vector2(visLen / _sprite.UnscaledSize.X, 1);
            }

            private void CreateBody(float len)
            {
                GameplayScreen gs = GameComponents.Instance.GameplayScreen;

                BodyDef bd = new BodyDef();
			    bd.type = BodyType.kDynamicBody;
			    bd.fixedRotation = false;
                bd.angularDamping = 1;
                bd.linearDamping = 2;

			    _body = gs.World.CreateBody(bd);

			    FixtureDef fd = new FixtureDef();
                PolygonShape groundShape = new PolygonShape();	
                // A box wlen long and 0.3 world units thick, centred on the body.
                groundShape.SetAsBox(len / 2, 0.15f);

			    fd.shape = groundShape;
			    fd.density = 0.01f;
                fd.friction = 0f;
			    fd.restitution = 0; // the bounciness factor, [0, 1]
                // As a sensor, the piece produces no collision response but still moves under
                // gravity and its joints.
                fd.isSensor = true;
			    _body.CreateFixture(fd);
            }

            public void Update()
            {
                // Copies the simulated position (converted to visual) and angle onto the sprite.
                _sprite.Position = Body.Position.WorldToVisual();
                _sprite.Rotation = Body.Rotation;
            }

            public void Draw(GameTime time)
            {
                _sprite.Draw(time);
            }
        }

        List<WirePiece> _wires;
        Body _startAnchor;
        Body _endAnchor;
        List<Joint> _joints;

        public ElectricalWire(ISpriteSheet sheet, Vector2 worldStartPt, Vector2 worldEndPt, float unitLength, float extraWireFactor)
        {
            // Example: start (0,0), end (3,4), factor 1.2 gives 6; with unitLength 0.5 that is 12
            // pieces. The ceiling makes the chain at least as long as required. count must be at
            // least 1, because the anchor joints index the first and last piece.
            float worldLength = (worldEndPt - worldStartPt).Length() * extraWireFactor;
            int count = (int)Math.Ceiling(worldLength / unitLength);

            _wires = new List<WirePiece>(count);
            // Capacity is count-1 links between pieces plus the two anchor joints.
            _joints = new List<Joint>(count + 1);

            for (int i = 0; i < count; i++)
            {
                _wires.Add(new WirePiece(sheet, unitLength));
            }

            // The anchors must exist before the joints that reference them.
            CreateAnchors(worldStartPt, worldEndPt);
            CreateJoints(unitLength);
        }

        private void CreateJoints(float unitLength)
        {
            World world = GameComponents.Instance.GameplayScreen.World;
            CreateStartJoint(unitLength, world);
            CreateEndJoint(unitLength, world);

            for (int i = 1; i < _wires.Count; i++)
            {
                Body start = _wires[i - 1].Body;
                Body end = _wires[i].Body;

                RevoluteJointDef rjd = new RevoluteJointDef();
                rjd.bodyA = start;
                rjd.bodyB = end;
                // Joins the right end of the previous piece to the left end of the next, measured
                // along each piece's local X axis.
                rjd.localAnchorA = new Vector2(unitLength / 2, 0);
                rjd.localAnchorB = new Vector2(-unitLength / 2, 0);
                rjd.collideConnected = false;

                _joints.Add(world.CreateJoint(rjd));
            }
        }

        private void CreateEndJoint(float unitLength, World world)
        {
            RevoluteJointDef endRjd = new RevoluteJointDef();
            endRjd.bodyA = _endAnchor;
            endRjd.bodyB = _wires[_wires.Count - 1].Body;
            // localAnchorA is left at its default, so the end anchor's own position holds the last
            // piece's right end.
            endRjd.localAnchorB = new Vector2(unitLength / 2, 0);
            endRjd.collideConnected = false;

            _joints.Add(world.CreateJoint(endRjd));
        }

        private void CreateStartJoint(float unitLength, World world)
        {
            RevoluteJointDef startRjd = new RevoluteJointDef();
            startRjd.bodyA = _startAnchor;
            startRjd.bodyB = _wires[0].Body;
            // Holds the first piece's left end at the start anchor's position.
            startRjd.localAnchorB = new Vector2(-unitLength / 2, 0);
            startRjd.collideConnected = false;

            _joints.Add(world.CreateJoint(startRjd));
        }

        private void CreateAnchors(Vector2 startPt, Vector2 endPt)
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;
            BodyDef bd = new BodyDef();
            // One BodyDef serves both anchors; their positions are set after creation.
            bd.type = BodyType.kStaticBody;

            _startAnchor = gs.World.CreateBody(bd);
            _endAnchor = gs.World.CreateBody(bd);

            _startAnchor.Position = startPt;
            _endAnchor.Position = endPt;
        }

        public void Update(GameTime time)
        {
            foreach (var wire in _wires)
            {
                wire.Update();
            }
        }

        public void Draw(GameTime time)
        {
            foreach (var wire in _wires)
            {
                wire.Draw(time);
            }
        }

        public void RemoveAndDestroy()
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // Bodies and joints are queued on the gameplay screen's removal lists rather than
            // destroyed here.
            gs.BodiesToBeRemoved.Add(_startAnchor);
            gs.BodiesToBeRemoved.Add(_endAnchor);

            foreach (var wire in _wires)
            {
                gs.BodiesToBeRemoved.Add(wire.Body);
            }

            foreach (var joint in _joints)
            {
                gs.JointsToBeRemoved.Add(joint);
            }
        }
    }

    #endregion

    internal class SwitchToggledEventArgs : EventArgs
    {
        /// <summary>
        /// Running totals for the switch that raised the event, plus its power state after the
        /// toggle.
        /// </summary>
        public int ToggleOnCount { get; set; }
        public int ToggleOffCount { get; set; }
        public bool On { get; set; }
    }

    /// <summary>
    /// Builds a switch wrapped around an obstacle from another factory. Name is the pair's own,
    /// while the unlock texture and effects come from the wrapped factory.
    /// </summary>
    internal class SwitchBasedObstacleFactory : ObstacleFactory
    {
        private ObstacleFactory _obstFactory;
        private EObstacle _name;
        private ObstacleData _switchObstData;

        public SwitchBasedObstacleFactory(EObstacle name, ObstacleFactory otherFactory, ObstacleData switchObstData)
            : base(otherFactory.UnlockTexName)
        {
            _switchObstData = switchObstData;
            _obstFactory = otherFactory;
            _name = name;
        }

        public override EObstacle Name
        {
            get { return _name; }
        }

        public override EEffect[] Effects
        {
            get { return _obstFactory.Effects; }
        }

        public override void LoadContent(ISpriteSheet spriteSheet)
        {
            base.LoadContent(spriteSheet);
            _obstFactory.LoadContent(spriteSheet);
        }

        public override InLevelObstacle AddInLevel(ObstacleGrid grid, Random rand, BlockModule bm, float initialPhase)
        {
            var ilo = CreateInLevelObstacle(_obstFactory.Name);
            // The inner obstacle gets the wrapped factory and name, so it uses that factory's
            // sprite sheet and identity.
            ilo.Factory = _obstFactory;
            ilo.Name = _obstFactory.Name;

            var switchedIlo = new SwitchBasedInLevelObstacle(ilo); // some odd things count on this reference : IElectricityBased, WireConnectionPoint
            switchedIlo.Factory = this;
            switchedIlo.Name = Name;

            // Both obstacles are already built when no placement is found; null is returned and
            // nothing is allocated.
            ObstaclePlacement rect = FindObstaclePlacement(grid, rand);
            if (rect == null)
                return null;

            // Reserves the placement's grid space before the obstacle is added to the block
            // module.
            rect.Allocate();

            return AddObstacleToBlockModule(bm, initialPhase, switchedIlo, rect);
        }

        public override ObstaclePlacement FindObstaclePlacement(ObstacleGrid grid, Random rand)
        {
            // Space is found for the switch and the switched obstacle together, using the wrapped
            // factory plus the switch's obstacle data.
            return SwitchedObstacleAllocator.GrabSpace(_obstFactory, _switchObstData, grid, rand);
        }
    }
}
