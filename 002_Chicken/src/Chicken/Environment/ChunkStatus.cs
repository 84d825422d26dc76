/*
 * Counts a chunk's filled rows and its prebuilt rows through AddModule, deriving the random length
 * and the prebuilt density from both.
 */
namespace Chicken.Environment
{
	public class ChunkStatus {
		public int ChunkLength { get; protected set; }
		public int LengthPrebuilt { get; protected set; }
		public int LengthRandom { get { return ChunkLength - LengthPrebuilt; } }

		public float DensityPrebuilt {
			get {
				return ((float)LengthPrebuilt) / ChunkLength;
			}
		}

		public void AddModule(bool prebuilt, int length) {
			ChunkLength += length;
			if (prebuilt) {
				LengthPrebuilt += length;
			}
		}
	}
}
