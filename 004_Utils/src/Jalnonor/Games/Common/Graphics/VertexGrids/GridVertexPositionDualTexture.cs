/*
 * Builds and draws a flat grid mesh whose vertices carry a position and two texture coordinate
 * sets, and exposes each set to grid effects. Both sets start at the same even 0 to 1 spread.
 * BuildGeometry must run before anything else. It stores the cell counts and size, lays out (Width
 * + 1) × (Height + 1) vertices row by row, and adds two triangles per cell. Effects edit either
 * set through SetUV0 and SetUV1, ResetUVs restores both, and Draw sends the arrays with an
 * explicit vertex declaration.
 */
namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class GridVertexPositionDualTexture : IDeformableGrid
    {
        public VertexPositionDualTexture[] Vertices { get; set; }

        public short[] Indices { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Vector2 CellSize { get; set; }

        public Vector2 GetUV(int i, int j)
        {
            // Gives column i and row j as fractions of the grid. On a 3×3 grid, (3, 0) gives (1,
            // 0).
            return new Vector2((float)i / Width, (float)j / Height);
        }

        public Vector2 GetUV(int index)
        {
            // Converts a row-major index back to column and row. With Width 3, index 9 is column
            // 1, row 2.
            int i = index % (Width + 1);
            int j = index / (Width + 1);
            return new Vector2((float)i / Width, (float)j / Height);
        }

        public void BuildGeometry(int colums, int rows, Vector2 cellSize)
        {
            this.Width = colums;
            this.Height = rows;
            this.CellSize = cellSize;

            // There is one vertex per grid corner. A 3×2 grid gives 4 × 3 = 12 vertices and 36
            // indices.
            Vertices = new VertexPositionDualTexture[(Width + 1) * (Height + 1)];

            // Indices are 16-bit, so the vertex count must stay within 32768. Larger indices wrap
            // when cast.
            Indices = new short[Width * Height * 6];

            for (int i = 0; i < Width + 1; ++i)
            {
                for (int j = 0; j < Height + 1; ++j)
                {
                    int index = j * (Width + 1) + i;

                    var v = new VertexPositionDualTexture
                    {
                        Position = new Vector3(new Vector2(i, j) * CellSize, 0),
                        TextureCoordinates0 = this.GetUV(i, j),
                        TextureCoordinates1 = this.GetUV(i, j)
                    };

                    Vertices[index] = v;
                }
            }

            int k = 0;
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    // These are the corners of cell (x, y). With Width 3, cell (1, 1) uses
                    // vertices 5, 6, 9 and 10.
                    int indexTL = y * (Width + 1) + x;
                    int indexTR = y * (Width + 1) + x + 1;
                    int indexBL = (y + 1) * (Width + 1) + x;
                    int indexBR = (y + 1) * (Width + 1) + x + 1;

                    Indices[k] = (short)indexTL;
                    Indices[k + 1] = (short)indexTR;
                    Indices[k + 2] = (short)indexBL;
                    Indices[k + 3] = (short)indexBL;
                    Indices[k + 4] = (short)indexTR;
                    Indices[k + 5] = (short)indexBR;
                    k += 6;
                }
            }
        }

        public void Draw(GraphicsDevice graphicsDevice)
        {
            // Indices.Length / 3 is the triangle count, two per cell.
            graphicsDevice.DrawUserIndexedPrimitives<VertexPositionDualTexture>(
                PrimitiveType.TriangleList,
                Vertices,
                0,
                Vertices.Length,
                Indices,
                0,
                Indices.Length / 3,
                VertexPositionDualTexture.VertexDeclaration);
        }

        public void ResetUVs()
        {
            for (int i = 0; i < Vertices.Length; i++)
            {
                var v = Vertices[i];

                v.TextureCoordinates0 = this.GetUV(i);
                // Both sets are reset, so an effect that edited only one set still loses its
                // change.
                v.TextureCoordinates1 = this.GetUV(i);

                Vertices[i] = v;
            }
        }

        public int VerticesCount()
        {
            return Vertices.Length;
        }

        public Vector2 GetUV0(int index)
        {
            return Vertices[index].TextureCoordinates0;
        }

        public Vector2 GetUV1(int index)
        {
            return Vertices[index].TextureCoordinates1;
        }

        public void SetUV0(int index, Vector2 value)
        {
            Vertices[index].TextureCoordinates0 = value;
        }

        public void SetUV1(int index, Vector2 value)
        {
            Vertices[index].TextureCoordinates1 = value;
        }


        public Vector2 GetDefaultUV(int index)
        {
            int i = index % (((Width +1)));
            int j = index /( (Width + 1));
            return new Vector2((float)i / Width, (float)j / Height);
        }
    }
}
