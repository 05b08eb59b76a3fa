// A stand-in written for this project for the PNG library PNGNet: the deflate level of saves
// (CompressionLevel), zlib streams over System.IO.Compression.DeflateStream, and the PNG CRC32.
using System;
using System.IO;
using System.IO.Compression;

namespace PNGNet
{
	/// <summary>
	/// Sets the deflate level (0-9) of the saves made while it lives; Dispose restores the level
	/// before. The runtime's deflater knows three steps: 0 stores, 1-5 fastest, 6-9 optimal.
	/// </summary>
	public sealed class CompressionLevel : IDisposable
	{
		[ThreadStatic] static int? current;
		readonly int? previous;

		internal static int Current => current ?? 6;

		public CompressionLevel(int level)
		{
			this.previous = current;
			current = level;
		}

		public void Dispose()
		{
			current = this.previous;
		}
	}

	/// <summary>zlib streams (RFC 1950): a two-byte header, raw deflate data and the Adler-32 of the data.</summary>
	internal static class Zlib
	{
		public static byte[] Deflate(byte[] data)
		{
			int level = CompressionLevel.Current;
			MemoryStream ms = new MemoryStream();
			// CMF 0x78 (deflate, 32K window); FLG holds the level and makes the pair a multiple of 31.
			ms.WriteByte(0x78);
			ms.WriteByte((byte)(level == 0 ? 0x01 : level < 6 ? 0x5E : 0xDA));
			System.IO.Compression.CompressionLevel step = level == 0 ? System.IO.Compression.CompressionLevel.NoCompression
				: level < 6 ? System.IO.Compression.CompressionLevel.Fastest : System.IO.Compression.CompressionLevel.Optimal;
			using (DeflateStream deflate = new DeflateStream(ms, step, true))
			{
				deflate.Write(data, 0, data.Length);
			}
			byte[] adler = new byte[4];
			PNGBitmap.WriteUInt32(adler, 0, Adler32(data));
			ms.Write(adler, 0, 4);
			return ms.ToArray();
		}

		public static byte[] Inflate(byte[] buffer, int offset, int count)
		{
			if (count < 6 || (buffer[offset] & 0x0F) != 8 || (buffer[offset] << 8 | buffer[offset + 1]) % 31 != 0 || (buffer[offset + 1] & 0x20) != 0)
			{
				throw new InvalidDataException("Bad zlib header.");
			}
			MemoryStream output = new MemoryStream();
			using (DeflateStream inflate = new DeflateStream(new MemoryStream(buffer, offset + 2, count - 6), CompressionMode.Decompress))
			{
				inflate.CopyTo(output);
			}
			byte[] data = output.ToArray();
			if (Adler32(data) != PNGBitmap.ReadUInt32(buffer, offset + count - 4))
			{
				throw new InvalidDataException("Bad zlib checksum.");
			}
			return data;
		}

		static uint Adler32(byte[] data)
		{
			uint a = 1, b = 0;
			foreach (byte d in data)
			{
				a = (a + d) % 65521;
				b = (b + a) % 65521;
			}
			return b << 16 | a;
		}
	}

	/// <summary>The CRC-32 of PNG chunks (ISO 3309, polynomial 0xEDB88320).</summary>
	internal static class Crc32
	{
		static readonly uint[] Table = MakeTable();

		static uint[] MakeTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		public static uint Compute(byte[] buffer, int offset, int count)
		{
			uint c = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				c = Table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
			}
			return c ^ 0xFFFFFFFF;
		}
	}
}
