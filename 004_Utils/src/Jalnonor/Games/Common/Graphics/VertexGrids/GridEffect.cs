/*
 * Base grid deformation whose Apply does nothing. Subclasses override Apply to rewrite UVs.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using Microsoft.Xna.Framework;

    public class GridEffect
    {
        public virtual void Apply(IDeformableGrid grid, float elapsedSeconds, Matrix viewMatrix)
        {
        }    
    }
}
