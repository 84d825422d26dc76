/*
 * Binary reader and writer helpers. A UTF-8 string is written as a 32-bit byte count followed by
 * its bytes. When read back, that count is range-checked before allocation. The bounded integer
 * readers throw IOException for negative values or values above the given maximum.
 */
using System.IO;
using System.Text;

namespace Chicken.Extensions
{
	public static class IoExtensions
	{
		public static string ReadUtf8String(this BinaryReader reader, int maxBytes = 100)
		{
			// The default limit is 100 bytes, not characters. A 100-byte string reads fine, while
			// a 101-byte one throws before any buffer is allocated.
			int length = reader.ReadInt32(maxBytes);
			var bytes = new byte[length];
			reader.Read(bytes, 0, length);
			return Encoding.UTF8.GetString(bytes, 0, length);
		}

		public static void WriteUtf8String(this BinaryWriter writer, string str)
		{
			// The prefix counts UTF-8 bytes, not characters; for example, "é" is one character but
			// 2 bytes.
			int byteCount = Encoding.UTF8.GetByteCount(str);
			writer.Write(byteCount);
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			writer.Write(bytes);
		}

		public static int ReadInt32(this BinaryReader reader, int maxExpectedValue)
		{
			int value = reader.ReadInt32();
			// Negative values are rejected too, even though the message speaks only of large ones.
			if (value > maxExpectedValue || value < 0)
			{
				throw new IOException("Read unexpectedly large integer: " + value + ". Expected at most: " + maxExpectedValue);
			}
			return value;
		}

		public static short ReadInt16(this BinaryReader reader, short maxExpectedValue)
		{
			short value = reader.ReadInt16();
			if (value > maxExpectedValue || value < 0)
			{
				throw new IOException("Read unexpectedly large integer: " + value + ". Expected at most: " + maxExpectedValue);
			}
			return value;
		}

		public static long ReadInt64(this BinaryReader reader, long maxExpectedValue)
		{
			long value = reader.ReadInt64();
			if (value > maxExpectedValue || value < 0)
			{
				throw new IOException("Read unexpectedly large integer: " + value + ". Expected at most: " + maxExpectedValue);
			}
			return value;
		}
	}
}
