// Stands in for XNA 4.0's Microsoft.Xna.Framework.Graphics.VertexPositionDualTexture, which MonoGame lacks:
// a vertex with a position and two texture coordinates, as the deformable vertex grid draws it.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct VertexPositionDualTexture : IVertexType
    {
        public Vector3 Position;

        public Vector2 TextureCoordinates0;

        public Vector2 TextureCoordinates1;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(20, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1));

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }
}
