/*
 * Wobbles a grid's first UV set with time-driven sine offsets on each axis. Apply adds to whatever
 * UVs the grid currently holds, so offsets build on earlier calls unless the UVs are reset in
 * between.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using System;
    using Microsoft.Xna.Framework;

    public class DrunkEffect : GridEffect
    {
        private float totalTime;

        public float Speed { get; set; }

        public float Radius { get; set; }

        public float FactorX { get; set; }

        public DrunkEffect()
        {
            Speed = 15f;
            FactorX = 10;
            Radius = .01f;
        }

        public override void Apply(IDeformableGrid grid, float elapsedSeconds, Matrix viewMatrix)
        {
            totalTime += Speed * elapsedSeconds;

            for (int i = 0; i < grid.VerticesCount(); i++)
            {
                Vector2 uv = grid.GetUV0(i);

                // Radius caps each offset at ±0.01 by default. FactorX 10 puts about 1.6 sine
                // periods across the 0 to 1 range.
                uv.X += (float)Math.Sin(totalTime + uv.X * FactorX) * Radius;
                uv.Y += (float)Math.Sin(totalTime + uv.Y * FactorX) * Radius;

                grid.SetUV0(i, uv);
            }
        }
    }
}
