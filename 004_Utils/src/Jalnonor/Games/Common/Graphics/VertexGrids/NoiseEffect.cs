/*
 * Jitters a grid's first UV set with a pseudo-random offset for each vertex that changes over
 * time. Offsets are added to the current UVs, so they build up over calls unless the grid is
 * reset.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using System;
    using Microsoft.Xna.Framework;

    public class NoiseEffect : GridEffect
    {
        private float totalTime;

        public float Speed { get; set; }

        public double Amount { get; set; }

        public float Seed { get; set; }

        public NoiseEffect()
        {
            Speed = 1f;
            Seed = 1337;
            Amount = 0.01f;
        }

        public override void Apply(IDeformableGrid grid, float elapsedSeconds, Matrix viewMatrix)
        {
            totalTime += Speed * elapsedSeconds;

            for (int i = 0; i < grid.VerticesCount(); i++)
            {
                var uv = grid.GetUV0(i);

                //Noise
                double rnd = Seed * totalTime * (float)Math.Sin(uv.X * uv.Y + totalTime);
                // IEEERemainder(x, y) lies in [-y/2, y/2], so this product lies in [-8, 8]. The
                // next lines cap the X offset at ±Amount/2 (±0.005 by default) and the Y offset at
                // ±(Amount + 0.002)/2. An Amount of 0 yields NaN.
                rnd = Math.IEEERemainder(rnd, 8) * Math.IEEERemainder(rnd, 4);

                var rndX = (float)Math.IEEERemainder(rnd, Amount);
                var rndY = (float)Math.IEEERemainder(rnd, Amount + 0.002);

                uv += new Vector2(rndX, rndY);

                grid.SetUV0(i, uv);
            }
        }
    }
}
