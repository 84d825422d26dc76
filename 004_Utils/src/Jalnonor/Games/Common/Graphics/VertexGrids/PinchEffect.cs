/*
 * Moves each vertex's first UV by Intensity grid units along the line through Center, after Center
 * is transformed by the view matrix.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using System;
    using Microsoft.Xna.Framework;

    public class PinchEffect : GridEffect
    {
        public float Intensity { get; set; }

        public Vector2 Center { get; set; }

        public override void Apply(IDeformableGrid grid, float elapsedSeconds, Matrix viewMatrix)
        {
            var screenCenter = Vector2.Transform(Center, viewMatrix);

            var uvGridSize = new Vector2(grid.Width, grid.Height) * grid.CellSize;

            for (int i = 0; i < grid.VerticesCount(); i++)
            {
                var uv = grid.GetUV0(i);

                var pos = uv * uvGridSize;

                var vec = pos - screenCenter;

                var d = vec.Length();

                var orientedIntensity = -d;

                // Skipping Normalize for a zero vector leaves a vertex at the centre unmoved.
                if (vec.Length() != 0)
                {
                    vec.Normalize();
                }

                // Max keeps a negative Intensity from overshooting the centre. With Intensity -10,
                // a vertex 4 units away lands on the centre, and one 20 units away ends 10 units
                // away. A positive Intensity pushes vertices outward without a limit.
                var pinch = vec * Math.Max(Intensity, orientedIntensity);

                var uvFinal = pos + pinch;

                grid.SetUV0(i, uvFinal / uvGridSize);
            }
        }
    }
}
