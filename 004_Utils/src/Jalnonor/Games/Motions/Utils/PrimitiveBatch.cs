/*
 * Collects coloured vertices between Begin and End and draws them in one call through a
 * BasicEffect that uses vertex colours. Begin sets the primitive type, clears the vertices and
 * takes the camera's view. End works out how many primitives the vertices make. Calls must come in
 * the order Begin, AddVertex, End.
 */
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Motions.Utils
{
    /// <summary>
    /// Draws coloured lines and triangles in screen pixels, seen through a camera.
    /// </summary>
    public class PrimitiveBatch
    {
        private GraphicsDevice _device;
        private BasicEffect _effect;
        private List<VertexPositionColor> _vertices = new List<VertexPositionColor>();
        private PrimitiveType _primitiveType;

        public PrimitiveBatch(GraphicsDevice device)
        {
            _device = device;
            _effect = new BasicEffect(device);
            _effect.VertexColorEnabled = true;
        }

        public void Begin(PrimitiveType primitiveType, Camera camera)
        {
            _primitiveType = primitiveType;
            _vertices.Clear();

            camera.UpdateMatrices();
            _effect.View = camera.ViewMatrix;
            // With top at 0 and bottom at the viewport height, y grows downward and one unit is
            // one pixel, as with SpriteBatch.
            _effect.Projection = Matrix.CreateOrthographicOffCenter(0, _device.Viewport.Width, _device.Viewport.Height, 0, 0, 1);
        }

        public void AddVertex(Vector2 position, Color color)
        {
            _vertices.Add(new VertexPositionColor(new Vector3(position, 0), color));
        }

        public void End()
        {
            int primitiveCount;
            switch (_primitiveType)
            {
                // Lists drop leftover vertices: 7 vertices in a TriangleList make 2 triangles.
                // Strips share vertices: 5 vertices in a LineStrip make 4 lines, and the default
                // covers strips of triangles, where 5 make 3.
                case PrimitiveType.LineList:
                    primitiveCount = _vertices.Count / 2;
                    break;
                case PrimitiveType.LineStrip:
                    primitiveCount = _vertices.Count - 1;
                    break;
                case PrimitiveType.TriangleList:
                    primitiveCount = _vertices.Count / 3;
                    break;
                default:
                    primitiveCount = _vertices.Count - 2;
                    break;
            }

            // Too few vertices give zero or a negative count, and then nothing is drawn.
            if (primitiveCount > 0)
            {
                _effect.CurrentTechnique.Passes[0].Apply();
                _device.DrawUserPrimitives(_primitiveType, _vertices.ToArray(), 0, primitiveCount);
            }
        }
    }
}
