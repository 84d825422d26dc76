/*
 * Declares a vertex grid with two sets of UVs that can be read, written and reset to defaults,
 * plus cell size and width and height.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Graphics.VertexGrids
{
	public interface IDeformableGrid
	{
		int VerticesCount();

		Vector2 GetUV0(int index);
		Vector2 GetUV1(int index);
		Vector2 GetDefaultUV(int index);

		void SetUV0(int index, Vector2 value);
		void SetUV1(int index, Vector2 value);

		void ResetUVs();

		Vector2 CellSize { get; set; }

		int Width { get; set; }
		int Height { get; set; }
	}
}
