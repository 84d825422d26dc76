/*
 * Animates an expanding ring that displaces a grid's first UV set outward or inward around a
 * view-transformed centre, with an optional slower second ring. Trigger resets the ring to zero
 * radius and marks the effect alive. Each Apply distorts the vertices near the ring, then grows it
 * by Speed × elapsedSeconds. IsAlive is cleared when no first-ring vertex lies within radius + 300
 * of the centre, or after five seconds of growth. With a radius, distortion is full inside it and
 * fades out over the next 100 units.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using System;
    using Microsoft.Xna.Framework;

    public class ShockwaveEffect : GridEffect
    {
        public float Speed { get; set; }

        private float totalTime;

        public float ShockwaveWidth { get; set; }

        public float AfterWaveDelay { get; set; }

        public float FactorX { get; set; }

        public float FactorY { get; set; }

        public Vector2 Center { get; set; }

        public bool IsAlive { get; set; }

        /// <summary>
        /// Without the int constructor, radius stays 0 and useRadius is false.
        /// </summary>
        private int radius;

        private bool useRadius;

        public bool RunSecondTime { get; set; }

        public ShockwaveEffect(int rad)
        {
            this.radius = rad;
            this.useRadius = true;
            this.InitFields();
        }

        public ShockwaveEffect()
        {
            this.useRadius = false;
            this.InitFields();
        }

        private void InitFields()
        {
            this.ShockwaveWidth = 50f;
            this.FactorX = 0.02f;
            this.FactorY = 2.5f;
            this.Speed = 600f;
            this.AfterWaveDelay = 2.5f;
            this.RunSecondTime = true;
        }

        public void Trigger(Vector2 position)
        {
            Center = position;
            totalTime = 0;
            IsAlive = true;
        }

        /// <summary>
        /// These are set at the start of Apply and read by SetGridUVs, so that helper only works
        /// inside Apply.
        /// </summary>
        private Vector2 screenCenter;
        private Vector2 gridSize;

        public override void Apply(IDeformableGrid grid, float elapsedSeconds, Matrix viewMatrix)
        {
            screenCenter = Vector2.Transform(Center, viewMatrix);
            gridSize = new Vector2(grid.Width, grid.Height) * grid.CellSize;

            // Starts above the radius + 300 cutoff, so a frame with no vertex on the first ring
            // ends the effect.
            float minDist = radius + 500;
            for (int i = 0; i < grid.VerticesCount(); i++)
            {
                var pos = grid.GetUV0(i) * gridSize;

                var distance = Vector2.Distance(pos, screenCenter);
                if (distance <= totalTime + ShockwaveWidth && distance >= totalTime - ShockwaveWidth)
                {
                    minDist = Math.Min(distance, minDist);
                    SetGridUVs(grid, i, pos, distance, totalTime);
                }
                else if (RunSecondTime)
                {
                    // The second ring's radius is totalTime / AfterWaveDelay. With the defaults it
                    // is 2.5 times smaller than the first ring's.
                    var waveTypeTwo = totalTime / AfterWaveDelay;
                    if (distance <= waveTypeTwo + ShockwaveWidth && distance >= waveTypeTwo - ShockwaveWidth)
                    {
                        SetGridUVs(grid, i, pos, distance, waveTypeTwo);
                    }
                }
            }

            if (minDist > radius + 300)
            {
                IsAlive = false;
            }

            // Growing the ring after drawing means the first Apply after Trigger uses radius 0.
            totalTime += Speed * elapsedSeconds;

            if (totalTime / Speed > 5f)
            {
                IsAlive = false;
            }
        }

        private void SetGridUVs(IDeformableGrid grid, int i, Vector2 pos, float distance, float time)
        {
            // Signed distance from the ring, within ±ShockwaveWidth for every vertex passed in.
            var distortionDistance = distance - time;

            // With the defaults this factor is 1 on the ring and 0 at its edges. At 25 units
            // beyond the ring, 0.5^2.5 ≈ 0.18 leaves a factor of 0.82, so the vertex shifts about
            // 20.6 units outward. Vertices inside the ring shift inward.
            var waveFactor = 1 - (float)Math.Pow(Math.Abs(distortionDistance * FactorX), FactorY);

            var finalDistortion = distortionDistance * waveFactor;

            var direction = Vector2.Normalize(pos - screenCenter);

            if (useRadius)
            {
                if (distance < radius)
                {
                    var distPosition = pos + direction * finalDistortion;
                    grid.SetUV0(i, distPosition / gridSize);
                }
                else
                {
                    // With radius 200, a vertex at distance 250 gets a fade of 0.5 and so half the
                    // shift. From distance 300 on, it is left unchanged.
                    var fadeAmount = MathHelper.Clamp(distance - radius, 0, 100) / 100;
                    var lerped = Vector2.Lerp(pos + direction * finalDistortion, pos, fadeAmount);
                    grid.SetUV0(i, lerped / gridSize);
                }
            }
            else
            {
                var distPosition = pos + direction * finalDistortion;
                grid.SetUV0(i, distPosition / gridSize);
            }
        }
    }
}
