/*
 * Draws a paint strip along the walls the test subject slides or hangs on, and counts how much of
 * it has been painted. Two game events drive it: the subject's state changes switch wall contact
 * on or off, and hitting a new wall starts a new segment at the subject's projection onto that
 * wall. Each Update drops segments the camera has moved well past, stretches the last segment to
 * follow the subject while it is on a wall, and rebuilds the vertex and index arrays that Draw
 * sends to the graphics device. Initialize must run before Update, because it creates the segment
 * lists, and LoadContent must run first too, because SetVertices reads the texture width.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Obstacles.Data;
using Chicken.Environment;
using Chicken.States.NearWall;
using Chicken.Player;
using System.Linq;

namespace Chicken.Textures
{
    class PaintTrail
    {
        public delegate void PixelsPaintedIncreasedHandler(float pixels);
        public event PixelsPaintedIncreasedHandler PixelsPaintedIncreased;

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Segments to drop are gathered first and removed after the loop, because removing from a
        /// List while a foreach is walking it throws.
        /// </summary>
        private List<PaintTrailSegment> _segments, _toBeRemoved;
        /// <summary>
        /// _wasOnWalls holds the wall contact from the previous Update, which HitANewWall uses to
        /// decide whether to keep extending the current segment.
        /// </summary>
        private bool _isOnWalls, _wasOnWalls;
        private float _pixelsPainted;
        /// <summary>
        /// The setter raises PixelsPaintedIncreased with the difference before storing the value,
        /// so going from 10 to 15 reports 5; writing the field directly raises nothing.
        /// </summary>
        public float PixelsPainted
        {
            get { return _pixelsPainted; }
            set
            {
                if (PixelsPaintedIncreased != null) PixelsPaintedIncreased(value - _pixelsPainted);
                _pixelsPainted = value;
            }
        }

        /// <summary>
        /// A segment is removed once the camera's Y passes its end Y by more than this many units.
        /// </summary>
        private const float MaxDist = 400;
        /// <summary>
        /// Each segment takes 6 indices, so the index array holds 64 segments.
        /// </summary>
        private const int MaxVertices = 64;

        private Texture2D _texture;

        private GraphicsDevice _device;
        private BasicEffect _effect;
        private VertexPositionTexture[] _vertices;
        private short[] _indices;
        private int _vertexCount, _indexCount;
        private SamplerState _ss;

        public PaintTrail()
        {
            _device = _components.GraphicsDevice;
            _effect = new BasicEffect(_device);
            InitArrays();
        }

        private void InitArrays()
        {
            // SetVertices writes 4 vertices per segment, so this array has room for 33 segments.
            _vertices = new VertexPositionTexture[132];
            _indices = new short[6 * MaxVertices];
        }

        public void Initialize()
        {
            _segments = new List<PaintTrailSegment>();
            _toBeRemoved = new List<PaintTrailSegment>();
            _isOnWalls = false;
            _wasOnWalls = false;
            _pixelsPainted = 0;

            // Both handlers need GameplayScreen's TestSubject and EnvironmentLevel to exist by the
            // time Initialize is called.
            _components.GameplayScreen.TestSubject.StateChanged += new EventHandler<StateChangedEventArgs>(TestSubject_StateChanged);
            _components.GameplayScreen.EnvironmentLevel.HitANewWall += new EnvironmentLevel.HitANewWallDelegate(EnvironmentLevel_HitANewWall);
        }

        /// <summary>
        /// Load content
        /// </summary>
        /// <param name="sheet">Sprite Sheet</param>
        public void LoadContent(ISpriteSheet sheet)
        {
            _texture = sheet.GetSprite("BloodSplatter").CurrentTexture;

            _ss = new SamplerState();
            _ss.AddressU = TextureAddressMode.Mirror;
            // V runs along the segment and can go above 1, so Wrap repeats the texture along the
            // trail's length.
            _ss.AddressV = TextureAddressMode.Wrap;
            _ss.Filter = TextureFilter.Linear;
        }

        public void Update(GameTime gameTime)
        {
            //removes segments that are beyond the deleting line
            foreach (PaintTrailSegment pts in _segments)
            {
                PaintTrailSegment a = pts;
                // With the camera at Y 1000, a segment ending at Y 500 gives 1000 > 900, so it is
                // dropped.
                if (_components.Camera.Position.Y > a.End.Y + MaxDist)
                    _toBeRemoved.Add(a);
            }
            if (_toBeRemoved.Count > 0)
            {
                foreach (PaintTrailSegment pts in _toBeRemoved)
                {
                    _segments.Remove(pts);
                }
                _toBeRemoved.Clear();
            }
            //end removing segments

            if (_isOnWalls)
                UpdateSegments();

            SetVertices();
            // This is recorded after the frame's work, so the next wall hit sees the contact from
            // the frame before it.
            _wasOnWalls = _isOnWalls;
        }

        /// <summary>
        /// Updates all segments in the world
        /// </summary>
        private void UpdateSegments()
        {
            // Relies on at least one segment existing while on a wall; HitANewWall provides it by
            // adding one on contact.
            PaintTrailSegment last = _segments[_segments.Count - 1];
            // Only a positive distance extends the segment, so the trail grows only as the subject
            // passes the current end in +Y. With the end at Y 300 and the subject at Y 340, the
            // end moves 40 units along the segment's direction.
            float dist = _components.GameplayScreen.TestSubject.Position.WorldToVisual().Y - last.End.Y;

            if (dist > 0)
            {
                last.End = NewSegmentEnd(last, dist);
                // The changed segment is stored back at the last index of the list.
                _segments[_segments.Count - 1] = last;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (_segments.Count > 0)
            {
                // The sprite batch is ended so the raw primitives draw on their own, then
                // restarted with the same sort mode, blend state and NoCamera.
                Renderer.EndBatch();
                _effect.Texture = _texture;
                _effect.TextureEnabled = true;
                // An orthographic 480×800 projection with Y pointing down matches screen
                // coordinates; the camera's view matrix then scrolls it.
                _effect.Projection = Matrix.CreateOrthographicOffCenter(0, 480, 800, 0, 0, 100);
                _effect.View = _components.Camera.ViewMatrix;
                _effect.World = Matrix.Identity;
                _device.SamplerStates[0] = _ss;

                _effect.CurrentTechnique.Passes[0].Apply();
                _vertexCount = _vertices.Count();
                _indexCount = _indices.Count();

                _device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList,
                    _vertices, 0, _vertexCount,
                    _indices, 0, _indexCount / 3);

                Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);
            }
        }

        public void Reset()
        {
            _segments.Clear();
            Array.Clear(_vertices, 0, _vertices.Length);
            Array.Clear(_indices, 0, _indices.Length);
            _isOnWalls = false;
            _pixelsPainted = 0;
        }

        private void TestSubject_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Only the Sliding and Hanging states count as being on a wall.
            if (e.NewState is Sliding || e.NewState is Hanging)
                _isOnWalls = true;
            else _isOnWalls = false;
        }

        private void EnvironmentLevel_HitANewWall(InLevelBlock oldWall, InLevelBlock newWall)
        {
            if (_segments.Count > 0)
            {
                PaintTrailSegment last = _segments[_segments.Count - 1];
                // If the last segment already reaches past the subject's Y, the new wall is
                // ignored.
                if (last.End.Y > _components.GameplayScreen.TestSubject.Position.WorldToVisual().Y)
                    return;
                // A wall whose X span matches the last segment's X span, reached while still on a
                // wall, just carries on the current segment; in every other case a new segment
                // starts.
                if (AreCollinear(last, newWall.UniLine))
                {
                    if (_wasOnWalls)
                    {
                        return;
                    }
                    AddNewSegment(newWall);
                }
                else
                {
                    AddNewSegment(newWall);
                }
            }
            else
                AddNewSegment(newWall);
        }

        /// <summary>
        /// For each segment it builds a quad that runs from the wall line out by one texture width:
        /// to the left, or to the right when inverted. U goes from 0 at the outer edge to 1 at the
        /// wall, and V goes from 0 to length × 0.01, so a 250-unit segment repeats the texture 2.5
        /// times.
        /// </summary>
        private void SetVertices()
        {
            _vertexCount = 0;
            _indexCount = 0;
            float extra = _texture.Width;
            if (_segments.Count > 0)
            {
                foreach (PaintTrailSegment pts in _segments)
                {
                    short aux = (short)_vertexCount;
                    float texCoord = (pts.End - pts.Start).Length() * 0.01f;
                    Vector2 offset = pts.IsInverted ? new Vector2(extra, 0) : new Vector2(-extra, 0);

                    Vector2 offsetPosition = pts.Start + offset;
                    _vertices[_vertexCount] = new VertexPositionTexture(new Vector3(offsetPosition, 0), Vector2.Zero);
                    _vertices[_vertexCount + 1] = new VertexPositionTexture(new Vector3(pts.Start, 0), new Vector2(1, 0));
                    _vertices[_vertexCount + 2] = new VertexPositionTexture(new Vector3(pts.End, 0), new Vector2(1, texCoord));

                    offsetPosition = pts.End + offset;
                    _vertices[_vertexCount + 3] = new VertexPositionTexture(new Vector3(offsetPosition, 0), new Vector2(0, texCoord));

                    _vertexCount += 4;
                    // Two triangles are made, (0,1,2) and (0,2,3). When inverted, the last two
                    // indices swap so the winding stays the same after the quad flips to the other
                    // side.
                    _indices[_indexCount] = aux;
                    if (!pts.IsInverted)
                    {
                        _indices[_indexCount + 1] = (short)(aux + 1);
                        _indices[_indexCount + 2] = (short)(aux + 2);
                    }
                    else
                    {
                        _indices[_indexCount + 1] = (short)(aux + 2);
                        _indices[_indexCount + 2] = (short)(aux + 1);
                    }
                    _indexCount += 3;

                    _indices[_indexCount] = aux;
                    if (!pts.IsInverted)
                    {
                        _indices[_indexCount + 1] = (short)(aux + 2);
                        _indices[_indexCount + 2] = (short)(aux + 3);
                    }
                    else
                    {
                        _indices[_indexCount + 1] = (short)(aux + 3);
                        _indices[_indexCount + 2] = (short)(aux + 2);
                    }
                    _indexCount += 3;
                }
            }
        }

        private void AddNewSegment(InLevelBlock ilb)
        {
            // The segment starts where the subject projects onto the wall line and is one unit
            // long along the wall; UpdateSegments then stretches it.
            Vector2 newSegStart = GetProjectionOnLine(ilb.UniLine.StartingPoint, ilb.UniLine.EndingPoint, _components.GameplayScreen.TestSubject.Position.WorldToVisual());
            Vector2 wallDir = ilb.UniLine.EndingPoint - ilb.UniLine.StartingPoint;
            wallDir.Normalize();
            // Multiplying by Vector2.One works component by component, so it leaves wallDir
            // unchanged.
            Vector2 newSegEnd = newSegStart + wallDir * Vector2.One;
            _segments.Add(new PaintTrailSegment { Start = newSegStart, End = newSegEnd, IsInverted = ilb.IsInverted });
        }

        private Vector2 GetProjectionOnLine(Vector2 start, Vector2 end, Vector2 pPos)
        {
            // This projects pPos onto the line: its distance from start times the cosine to the
            // line gives the projected length. For start (0,0), end (0,100) and pPos (10,40), the
            // length is about 41.2 and the cosine about 0.97, which gives (0,40).
            Vector2 dispVec1 = pPos - start;
            float length1 = dispVec1.Length();
            dispVec1.Normalize();
            Vector2 dispVec2 = end - start;
            dispVec2.Normalize();
            float dotP = Vector2.Dot(dispVec1, dispVec2);
            length1 *= dotP; // lungimea proiectiei
            Vector2 start_proj = start + dispVec2 * length1;
            // in caz ca iese de pe o extremitate
            if (start_proj.Y < start.Y)
                start_proj = start;
            // Clamping is done on Y alone and assumes start.Y is no greater than end.Y.
            if (start_proj.Y > end.Y)
                start_proj = end;

            return start_proj;
        }

        private bool AreCollinear(PaintTrailSegment last, Line l)
        {
            // The match is exact on the X difference, so two vertical lines, each with a
            // difference of 0, always match.
            if (last.End.X - last.Start.X == l.EndingPoint.X - l.StartingPoint.X)
                return true;
            return false;
        }

        private Vector2 NewSegmentEnd(PaintTrailSegment pts, float leng)
        {
            Vector2 direction = pts.End - pts.Start;
            direction.Normalize();

            Vector2 newEnd = pts.End + direction * leng;

            // Adding through the property raises PixelsPaintedIncreased with the distance the end
            // moved.
            PixelsPainted += (newEnd - pts.End).Length();

            return newEnd;
        }
    }
}
