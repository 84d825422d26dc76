/*
 * Builds one wall segment of a level: a sprite stretched and rotated to span a straight or slanted
 * run, an optional bolt decoration at its far end, and a static Box2D body carrying an edge
 * fixture. Geometry comes from WallDef, scaled into the direction Vector, whose start and end
 * points form UniLine. Blocks are chained through LinkBlocks, which creates each body and gives
 * the previous block its fixture once its neighbour is known, so adjacent edges share ghost
 * vertices. InitBoltzXOrigin must run before any block with bolts is built, because the bolt
 * anchor reads the static value it sets.
 */
using System;
using Box2D.XNA;
using Jalnonor.Games.Common.Rendering;
using Chicken.Materials;
using Chicken.Obstacles.Data;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Chicken.Environment;
using Chicken.Extensions;

namespace Chicken.Environment
{
    public class InLevelBlock : ThingWithBody
    {
        private GameComponents _components = GameComponents.Instance;
        private ISpriteSheet _sheet;
        private StaticSprite _sprite;
        Line _uniLine;
        public bool BoltzEnabled;
        /// <summary>
        /// Shared by every block and set per laboratory by InitBoltzXOrigin; until that runs it is
        /// 0.
        /// </summary>
        static float _boltzXOrigin;
        StaticSprite _boltz;

        private InLevelBlockModel _model;
        private InLevelBlock _prev;
        private bool _addFixture;
    
        /// <param name="addFixture">true: the block gets a fixture as soon as its body is made, before the next block is linked to it</param>
        public InLevelBlock(ISpriteSheet sheet, WallDef wallDef, Vector2 position, bool isInverted, bool boltzEnabled = false, bool addFixture = false)
        {
            _sheet = sheet;
            BoltzEnabled = boltzEnabled;
            _addFixture = addFixture;
            _model = new InLevelBlockModel();
            WallDef = wallDef;
            Position = position;
            IsInverted = isInverted;
            UniLine = new Line
            {
                StartingPoint = Position,
                EndingPoint = Position + Vector
            };
            UniLine.Type = "Def";
            CreateTexture();
        }

        /// <summary>
        /// DoubleSprite must come first because it fetches _sprite, which the resize, rotate and
        /// position steps then change.
        /// </summary>
        private void CreateTexture()
        {
            DoubleSprite();
            ResizeSprite();
            float rotation;
            RotateSprite(out rotation);
            PositionSprite();

            if (BoltzEnabled)
            {
                SpriteEffects boltzEffects = IsInverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                _boltz = _sheet.GetSprite("boltz");
                _boltz.SpriteEffects = boltzEffects;
                Vector2 boltzOrigin;

                // The bolt sprite is flipped on inverted blocks, so its X anchor is mirrored to
                // Size.X minus the offset, keeping it at the same visual point; it is drawn at the
                // line's end point.
                if (IsInverted)                
                    boltzOrigin = new Vector2(_boltz.Size.X - _boltzXOrigin, _boltz.Size.Y / 2f);                    
                else
                    boltzOrigin = new Vector2(_boltzXOrigin, _boltz.Size.Y / 2f);

                _boltz.Origin = boltzOrigin;
            }
        }


        private void PositionSprite()
        {
            Position = _uniLine.StartingPoint;
            // A non-inverted sprite is anchored at its top-right corner, while the flipped
            // inverted one keeps the origin the sheet gave it.
            if (!IsInverted)
            {
                _sprite.Origin = new Vector2(_sprite.Size.X, 0);
            }
        }

        private void RotateSprite(out float rotation)
        {
            // The determinant reduces to side.X and the dot product to -side.Y. For Vector (130,
            // 600) atan2 gives about 167.8°, and subtracting 180° leaves -12.2°. For (-130, 600)
            // it gives -167.8°, and adding 180° leaves 12.2°. A straight wall (0, 600) gives 180°
            // - 180° = 0.
            Vector2 up = new Vector2(0, -1);
            Vector2 side = Vector;
            float determinant = up.X * side.Y - up.Y * side.X; // determinant(up,side)
            float angle = (float)Math.Atan2(determinant, Vector2.Dot(up, side));
            if (WallDef.X < 0)
                angle += MathHelper.ToRadians(180);
            else
                angle += -MathHelper.ToRadians(180);
            _sprite.Rotation = angle;
            rotation = angle;
        }

        private void ResizeSprite()
        {
            // Only slanted walls are stretched, and only along Y, to the segment length. For
            // Vector (130, 600) the length is about 614.1, so the Y scale is 614.1 divided by the
            // sprite height. Straight walls keep their native size.
            if (WallDef.X != 0)
            {
                var size = Vector2.Distance(Vector2.Zero, Vector);
                _sprite.Scale = new Vector2(1f, size / _sprite.Size.Y);
            }
        }

        private void DoubleSprite()
        {
            // A WallDef.Y of 2 selects the taller texture; any other value uses the plain one.
            var textureName = WallDef.Y == 2 ? "wallDoubled" : "wall";
            _sprite = _sheet.GetSprite(textureName);
            if (IsInverted)
            {
                _sprite.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
        }

        public WallDef WallDef { get { return _model.WallDef; } set { _model.WallDef = value; } }
        public Vector2 Position { get { return _model.Position; } set { _model.Position = value; } }
        public bool IsInverted { get { return _model.IsInverted; } set { _model.IsInverted = value; } }
        /// <summary>
        /// WallDef counts grid steps, 130 per X step and 600 per Y step, so (-1, 2) gives (-130,
        /// 1200).
        /// </summary>
        public Vector2 Vector { get { return new Vector2(WallDef.X * 130, WallDef.Y * 600); } }
        public Line UniLine { get { return _uniLine; } set { _uniLine = value; } }
        public float Height { get { return System.Math.Abs(Vector.Y); } }
        public float Width { get { return System.Math.Abs(Vector.X); } }
        public float TextureWidth { get { return _sprite.Size.X; } }
        #region Creation
        /// <summary>
        /// Creates the static body and tags it with this block for contact lookups. The fixture
        /// normally waits until LinkBlocks knows the next block.
        /// </summary>
        private void CreateBlockBody(InLevelBlock prev)
        {
            _prev = prev;
            BodyDef blockDef = new BodyDef();
            blockDef.type = BodyType.Static;

            Body body = _components.GameplayScreen.World.CreateBody(blockDef);
            Body = body;
            body.SetUserData(this);

            if (_addFixture)
            {
                CreateFixture(null);
            }
        }

        private void CreateFixture(InLevelBlock next)
        {
            // Removes the body's existing fixture first, so rebuilding the edge replaces the old
            // one instead of stacking a second one. The body must already exist.
            var oldFixture = Body.GetFixtureList();
            if (oldFixture != null)
                Body.DestroyFixture(oldFixture);

            FixtureDef blockFixtureDef = Material.Block.GetFixture();

            var start = UniLine.StartingPoint.VisualToWorld();
            var end = UniLine.EndingPoint.VisualToWorld();

            var shape = new EdgeShape();
            shape.Set(start, end);
            // The Box2D ghost vertices point to the previous block's start and the next block's
            // end, which lets moving bodies slide across joints without snagging on the seam.
            if (_prev != null)
            {
                shape._hasVertex0 = true;
                shape._vertex0 = _prev.Position.VisualToWorld();
            }
            if (next!=null)
            {
                shape._hasVertex3 = true;
                shape._vertex3 = next.UniLine.EndingPoint.VisualToWorld();
            }

            blockFixtureDef.shape = shape;
            Body.CreateFixture(blockFixtureDef);
        }

        #endregion
        #region Rendering
        public void Draw()
        {
            Renderer.DrawGraphics(_sprite, Position);
        }

        public void DrawBoltz()
        {
            if (BoltzEnabled)
            {
                Renderer.DrawGraphics(_boltz, UniLine.EndingPoint);
            }
        }
        #endregion

        /// <summary>
        /// True when a positive X step is on a non-inverted block or a negative one is on an
        /// inverted block. A wall with zero X is never a slide.
        /// </summary>
        public bool IsSlide { get { return WallDef.X > 0 && !IsInverted || WallDef.X < 0 && IsInverted; } }

        public static void InitBoltzXOrigin()
        {
            // Reads the current laboratory from the running experiment, so it is valid only while
            // a gameplay screen with an experiment exists.
            var currentLab = GameComponents.Instance.GameplayScreen.Experiment.LaboratoryRuntimeData.Name;
            switch (currentLab)
            {
                case ELaboratoryName.Hatchery:
                    _boltzXOrigin = 80;
                    break;
                case ELaboratoryName.Butchery:
                    _boltzXOrigin = 85;
                    break;
                case ELaboratoryName.Cemetery:
                    _boltzXOrigin = 48;
                    break;
                case ELaboratoryName.Military:
                    _boltzXOrigin = 48;
                    break;
                case ELaboratoryName.Physics:
                    _boltzXOrigin = 48;
                    break;
                case ELaboratoryName.Aquarium:
                    _boltzXOrigin = 35;
                    break;
                case ELaboratoryName.Ninja:
                    _boltzXOrigin = 65;
                    break;
                default:
                    _boltzXOrigin = 48;
                    break;
            }
        }

        /// <summary>
        /// For a chain a, b, c: LinkBlocks(null, a) makes a's body; LinkBlocks(a, b) gives a its
        /// fixture with b as the next block and then makes b's body; LinkBlocks(b, c, true)
        /// finishes b and also gives c a fixture with no next block.
        /// </summary>
        public static void LinkBlocks(InLevelBlock prev, InLevelBlock current, bool isLast = false)
        {
            if (prev != null)
            {
                prev.CreateFixture(current);
            }

            current.CreateBlockBody(prev);

            if (isLast)
            {
                current.CreateFixture(null);
            }
        }

        /// <summary>
        /// Closes a chain whose last LinkBlocks call was made without isLast.
        /// </summary>
        public void CreateLastBlockFixture()
        {
            CreateFixture(null);
        }
    }

    public class InLevelBlockModel
    {
        public WallDef WallDef;
        public Vector2 Position;
        public bool IsInverted;
    }
}
