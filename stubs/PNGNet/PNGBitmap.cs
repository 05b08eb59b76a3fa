// A stand-in written for this project for the PNG library PNGNet, holding only what module briveTia
// calls: reading a PNG's chunks (zTXt text inflated) and its image, and writing the image as a PNG
// that carries a card's two zTXt chunks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PNGNet
{
	/// <summary>One chunk of a PNG: its four-letter type and its data.</summary>
	public class Chunk
	{
		public string Type { get; }
		public byte[] Data { get; }

		internal Chunk(string type, byte[] data)
		{
			this.Type = type;
			this.Data = data;
		}
	}

	/// <summary>A zTXt chunk: a Latin-1 keyword, a 0, the method 0 and the zlib-compressed text.</summary>
	public class zTXtChunk : Chunk
	{
		public string Keyword { get; }
		public string Text { get; }

		internal zTXtChunk(byte[] data) : base("zTXt", data)
		{
			int end = Array.IndexOf(data, (byte)0);
			if (end < 1 || end + 1 >= data.Length || data[end + 1] != 0)
			{
				throw new InvalidDataException("Bad zTXt chunk.");
			}
			this.Keyword = PNGBitmap.Latin1.GetString(data, 0, end);
			this.Text = PNGBitmap.Latin1.GetString(Zlib.Inflate(data, end + 2, data.Length - end - 2));
		}

		/// <summary>The chunk's data anew, its text compressed at the current level.</summary>
		internal byte[] Encode()
		{
			byte[] keyword = PNGBitmap.Latin1.GetBytes(this.Keyword);
			byte[] text = Zlib.Deflate(PNGBitmap.Latin1.GetBytes(this.Text));
			byte[] data = new byte[keyword.Length + 2 + text.Length];
			Buffer.BlockCopy(keyword, 0, data, 0, keyword.Length);
			Buffer.BlockCopy(text, 0, data, keyword.Length + 2, text.Length);
			return data;
		}
	}

	/// <summary>The chunks of a PNG in file order.</summary>
	public class PNGImage
	{
		public List<Chunk> Chunks { get; } = new List<Chunk>();
	}

	/// <summary>A PNG read from a stream: its chunks and its image.</summary>
	public class PNGBitmap
	{
		internal static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public PNGImage Image { get; } = new PNGImage();
		public Bitmap Bitmap { get; }

		/// <summary>Reads the whole PNG; throws if the stream is not one (signature, chunk CRCs, IEND).</summary>
		public PNGBitmap(Stream stream)
		{
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			byte[] file = ms.ToArray();

			for (int i = 0; i < Signature.Length; i++)
			{
				if (file.Length <= i || file[i] != Signature[i])
				{
					throw new InvalidDataException("Not a PNG file.");
				}
			}

			int pos = Signature.Length;
			string type = null;
			while (type != "IEND")
			{
				if (pos + 12 > file.Length)
				{
					throw new InvalidDataException("PNG file ends early.");
				}
				int length = (int)ReadUInt32(file, pos);
				if (length < 0 || pos + 12 + length > file.Length)
				{
					throw new InvalidDataException("PNG file ends early.");
				}
				type = Encoding.ASCII.GetString(file, pos + 4, 4);
				if (Crc32.Compute(file, pos + 4, length + 4) != ReadUInt32(file, pos + 8 + length))
				{
					throw new InvalidDataException("Bad CRC in chunk " + type + ".");
				}
				byte[] data = new byte[length];
				Buffer.BlockCopy(file, pos + 8, data, 0, length);
				this.Image.Chunks.Add(type == "zTXt" ? new zTXtChunk(data) : new Chunk(type, data));
				pos += 12 + length;
			}

			// GDI+ keeps reading from the stream while the bitmap lives, so it gets one of its own.
			this.Bitmap = new Bitmap(new MemoryStream(file));
		}

		/// <summary>
		/// Writes the bitmap at path as a PNG carrying the two zTXt chunks, deflated at the level of
		/// the current CompressionLevel: an 8-bit palette image stays one, any other is written as RGBA.
		/// </summary>
		public void Save4Mabi(string path, zTXtChunk cardId, zTXtChunk name)
		{
			bool indexed = this.Bitmap.PixelFormat == PixelFormat.Format8bppIndexed;
			int width = this.Bitmap.Width;
			int height = this.Bitmap.Height;
			int bytesPerPixel = indexed ? 1 : 4;

			// Scanlines, each led by filter type 0 (None).
			byte[] raw = new byte[height * (width * bytesPerPixel + 1)];
			byte[] row = new byte[width * bytesPerPixel];
			BitmapData bits = this.Bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, indexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format32bppArgb);
			try
			{
				int o = 0;
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(IntPtr.Add(bits.Scan0, y * bits.Stride), row, 0, row.Length);
					raw[o++] = 0;
					for (int x = 0; x < row.Length; x += bytesPerPixel)
					{
						if (indexed)
						{
							raw[o++] = row[x];
						}
						else
						{
							// BGRA in memory, RGBA in the file
							raw[o++] = row[x + 2];
							raw[o++] = row[x + 1];
							raw[o++] = row[x];
							raw[o++] = row[x + 3];
						}
					}
				}
			}
			finally
			{
				this.Bitmap.UnlockBits(bits);
			}

			using (FileStream fs = new FileStream(path, FileMode.Create))
			{
				fs.Write(Signature, 0, Signature.Length);

				byte[] header = new byte[13];
				WriteUInt32(header, 0, (uint)width);
				WriteUInt32(header, 4, (uint)height);
				header[8] = 8;
				header[9] = (byte)(indexed ? 3 : 6);
				WriteChunk(fs, "IHDR", header);

				if (indexed)
				{
					Color[] entries = this.Bitmap.Palette.Entries;
					byte[] palette = new byte[entries.Length * 3];
					byte[] alpha = new byte[entries.Length];
					for (int i = 0; i < entries.Length; i++)
					{
						palette[i * 3] = entries[i].R;
						palette[i * 3 + 1] = entries[i].G;
						palette[i * 3 + 2] = entries[i].B;
						alpha[i] = entries[i].A;
					}
					WriteChunk(fs, "PLTE", palette);
					WriteChunk(fs, "tRNS", alpha);
				}

				WriteChunk(fs, "zTXt", cardId.Encode());
				WriteChunk(fs, "zTXt", name.Encode());
				WriteChunk(fs, "IDAT", Zlib.Deflate(raw));
				WriteChunk(fs, "IEND", new byte[0]);
			}
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteUInt32(chunk, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
			WriteUInt32(chunk, data.Length + 8, Crc32.Compute(chunk, 4, data.Length + 4));
			stream.Write(chunk, 0, chunk.Length);
		}

		internal static uint ReadUInt32(byte[] buffer, int offset)
		{
			return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
		}

		internal static void WriteUInt32(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
