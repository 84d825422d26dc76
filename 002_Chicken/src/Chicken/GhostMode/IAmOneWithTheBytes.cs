/*
 * Contract for objects that read themselves from, and write themselves to, binary streams.
 */
using System.IO;

namespace Chicken.GhostMode
{
    public interface IAmOneWithTheBytes
    {
        void PopulateFromStream(BinaryReader reader);
        void WriteToStream(BinaryWriter writer);
    }
}
