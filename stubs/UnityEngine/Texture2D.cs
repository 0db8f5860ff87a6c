// Stand-in for Unity's UnityEngine.Texture2D: keeps its pixels in memory; ReadPixels reads nothing (no screen), EncodeToPNG gives a real PNG of the kept pixels.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public TextureFormat format { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }

		// In Unity an extension method of ImageConversion; here an instance method. RGBA, 8 bits a channel.
		public byte[] EncodeToPNG()
		{
			var data = new MemoryStream();
			using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
			{
				for (int y = height - 1; y >= 0; y--) // PNG rows run top down; Unity's y = 0 is the bottom row
				{
					zlib.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						zlib.Write(new[] { c.r, c.g, c.b, c.a });
					}
				}
			}
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", data.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
			}
			var word = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
			s.Write(word);
			s.Write(body);
			BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
			s.Write(word);
		}
	}
}
