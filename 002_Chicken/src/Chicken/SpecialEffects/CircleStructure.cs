/*
 * Builds and draws a ring-shaped triangle mesh around the test subject: a transparent center fades
 * through a warm inner ring into a dark band between a middle and an outer ring. LoadContent fills
 * the vertex and index arrays and creates the BasicEffect, so it must run before Draw or
 * ScaleVertices. Each frame, Draw moves the mesh to the subject's visual position and scales it by
 * Scale plus a small sine pulse. ScaleVertices changes the stored geometry itself.
 */
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace Chicken.SpecialEffects
{
    public class CircleStructure
    {
        #region Fields

        private int _nrPoints;

        private float _radiusSmall;

        private float _radiusMedium;

        private float _radiusBig;

        private VertexPositionColor[] _vertices;

        private short[] _indices;

        private int _vertexCount;

        private int _indicesCount;

        private Vector3 _center;
        #endregion Fields


        /// <summary>
        /// Base scale multiplied into the world matrix on each Draw; the ±0.05 pulse is added on
        /// top of it.
        /// </summary>
        public float Scale;

        /// <summary>
        /// Moves every vertex toward the center by the fixed distance value instead of multiplying
        /// positions, so each ring shrinks by the same amount whatever its radius. The center
        /// vertex stays put because its direction is zero. A value larger than a ring's radius
        /// carries that ring past the center.
        /// </summary>
        public void ScaleVertices(float value)
        {
            VertexPositionColor[] newVertices = new VertexPositionColor[_vertices.Length];
            int index = 0;
            Vector3 diff;
            foreach (VertexPositionColor vertex in _vertices)
            {
                diff = _center - vertex.Position;
                if (diff != Vector3.Zero)
                    diff.Normalize();
                newVertices[index] = new VertexPositionColor(vertex.Position + diff * value, vertex.Color);
                index++;
            }
            _vertices = newVertices;
        }

        private GameComponents _components = GameComponents.Instance;

        private BasicEffect _basicEffect;


        public void Draw(GameTime gameTime)
        {
            // Pulse between -0.05 and +0.05, with a period of 2π seconds of game time.
            float variation = 0.05f * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds);

            _basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, GameConstants.VIRTUAL_RESOLUTION_X, GameConstants.VIRTUAL_RESOLUTION_Y, 0, 0, 100);
            _basicEffect.View = _components.Camera.ViewMatrix;

            _basicEffect.World = Matrix.CreateScale(variation + Scale) *
                Matrix.CreateTranslation((_components.GameplayScreen.TestSubject.Position.WorldToVisual()).ToVector3());
            _basicEffect.VertexColorEnabled = true;

            // Culling is off so triangles show whatever winding they end up with under the y-down
            // projection.
            RasterizerState rs = new RasterizerState();
            rs.CullMode = CullMode.None;
            _components.GraphicsDevice.RasterizerState = rs;

            _basicEffect.CurrentTechnique.Passes[0].Apply();

            _components.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                 PrimitiveType.TriangleList, _vertices, 0, _vertexCount, _indices, 0, _indicesCount / 3);
        }

        public void LoadContent(int nrPoints, int rs, int rm, int rb)
        {
            _nrPoints = nrPoints;
            _radiusSmall = rs;
            _radiusMedium = rm;
            _radiusBig = rb;
            _center = Vector3.Zero;
            // One center vertex plus three per point, one for each radius; for example, 32 points
            // need 97 vertices.
            _vertices = new VertexPositionColor[3 * nrPoints + 1];
            CreateVertices();

            _basicEffect = new BasicEffect(_components.GraphicsDevice);
        }

        protected virtual void CreateVertices()
        {
            float diff = GetDiff();
            _indicesCount = 0;
            _vertexCount = 0;

            _vertices[0] = new VertexPositionColor(_center, Color.Transparent);
            _vertexCount++;

            // create the vertices of the circle
            for (int i = 0; i < _nrPoints; i++)
            {
                // Vertex layout for point i: small ring at 3i+1, medium ring at 3i+2, big ring at
                // 3i+3.
                _vertices[_vertexCount] = new VertexPositionColor(RotatedVector(diff * i, _radiusSmall), new Color(245, 213, 143) * 0.6f);
                _vertices[_vertexCount + 1] = new VertexPositionColor(RotatedVector(diff * i, _radiusMedium), Color.Black * 0.75f);
                _vertices[_vertexCount + 2] = new VertexPositionColor(RotatedVector(diff * i, _radiusBig), Color.Black * 0.75f);
                _vertexCount += 3;
            }

            // create the necessary triangles
            _indices = new short[15 * _nrPoints];
            // Vertex count without the center. Taking indices modulo this value sends the last
            // point's neighbours back to point 0; with 4 points, 13 % 12 = 1.
            float nextIndex = 3 * _nrPoints;

            // Five triangles per point: a fan slice from the center to the small ring, then one
            // quad split in two between the small and medium rings and another between the medium
            // and big rings.
            for (int i = 0; i < _nrPoints - 1; i++)
            {
                AddTriangle(0, i * 3 + 1, i * 3 + 4);
                AddTriangle(i * 3 + 1, i * 3 + 2, i * 3 + 4);
                AddTriangle(i * 3 + 2, i * 3 + 5, i * 3 + 4);
                AddTriangle(i * 3 + 2, i * 3 + 3, i * 3 + 5);
                AddTriangle(i * 3 + 3, i * 3 + 6, i * 3 + 5);
            }

            int last = _nrPoints - 1;

            AddTriangle(0, last * 3 + 1, (last * 3 + 4) % nextIndex);
            AddTriangle(last * 3 + 1, last * 3 + 2, (last * 3 + 4) % nextIndex);
            AddTriangle(last * 3 + 2, (last * 3 + 5) % nextIndex, (last * 3 + 4) % nextIndex);
            AddTriangle(last * 3 + 2, last * 3 + 3, (last * 3 + 5) % nextIndex);
            AddTriangle(last * 3 + 3, (last * 3 + 6) % nextIndex, (last * 3 + 5) % nextIndex);

        }

        /// <summary>
        /// The parameters are float so the wrap-around modulo results can be passed in directly.
        /// All three are truncated to short, which limits vertex indices to 32767.
        /// </summary>
        private void AddTriangle(int first, float middle, float last)
        {
            _indices[_indicesCount] = (short)first;
            _indices[_indicesCount + 1] = (short)middle;
            _indices[_indicesCount + 2] = (short)last;
            _indicesCount += 3;
        }

        private Vector3 RotatedVector(float angle, float dist)
        {
            Vector3 res = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * dist;

            return res;
        }
        private float GetDiff()
        {
            // Angle between neighbouring points, for example π/2 for 4 points.
            return MathHelper.TwoPi / (float)_nrPoints;
        }
    }
}
