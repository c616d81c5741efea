// Stands in for Unity's assets and asset bundles: AsyncOperation, AssetBundleCreateRequest,
// AssetBundle, Resources, Texture, Texture2D, AudioClip, TextAsset and the texture enums.
// A bundle here is the raw asset file: PNG bytes give a Texture2D of the picture's size, WAV bytes
// an AudioClip of the sound's length, anything else a TextAsset. Texture pixels start blank (the
// screen that ReadPixels reads has nothing drawn on it); EncodeToPNG writes them as an RGBA PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundle : Object
	{
		Object m_MainAsset;

		public Object mainAsset { get { return m_MainAsset; } }

		// Made at once from the bytes, so the request is already done.
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			request.assetBundle = FromBytes(binary, "");
			request.isDone = true;
			return request;
		}

		internal static AssetBundle FromBytes(byte[] data, string assetName)
		{
			Object asset;
			int width;
			int height;
			float length;
			if (Texture2D.ReadPngSize(data, out width, out height))
			{
				asset = new Texture2D(width, height);
			}
			else if (AudioClip.ReadWavLength(data, out length))
			{
				asset = new AudioClip(length);
			}
			else
			{
				asset = new TextAsset(data);
			}
			asset.name = assetName;
			AssetBundle bundle = new AssetBundle();
			bundle.m_MainAsset = asset;
			return bundle;
		}

		// The bundle lets go of its asset; with true the asset itself is destroyed as well.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_MainAsset != null)
			{
				Destroy(m_MainAsset);
			}
			m_MainAsset = null;
		}
	}

	public static class Resources
	{
		// Nothing is held apart from live objects, so there is nothing to unload.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.isDone = true;
			return operation;
		}
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		// Row by row from the bottom, as Unity keeps them; made when first needed.
		Color32[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height)
		{
		}

		Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null)
				{
					m_Pixels = new Color32[m_Width * m_Height];
				}
				return m_Pixels;
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		}

		// Copies the screen's rectangle to (destX, destY); the screen has nothing drawn, so the
		// copied pixels are blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32[] pixels = Pixels;
			for (int y = 0; y < (int)source.height && destY + y < m_Height; y++)
			{
				for (int x = 0; x < (int)source.width && destX + x < m_Width; x++)
				{
					pixels[(destY + y) * m_Width + destX + x] = new Color32();
				}
			}
		}

		// Pixels are kept on the CPU only, so there is nothing to upload.
		public void Apply()
		{
		}

		// Takes the size of a PNG (its pixels are not decoded: the texture becomes blank);
		// false, leaving the texture as it was, for anything else.
		public bool LoadImage(byte[] data)
		{
			int width;
			int height;
			if (!ReadPngSize(data, out width, out height))
			{
				return false;
			}
			m_Width = width;
			m_Height = height;
			m_Pixels = null;
			return true;
		}

		internal static bool ReadPngSize(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
			{
				return false;
			}
			for (int i = 0; i < PngSignature.Length; i++)
			{
				if (data[i] != PngSignature[i])
				{
					return false;
				}
			}
			width = ReadBigEndian(data, 16);
			height = ReadBigEndian(data, 20);
			return true;
		}

		static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		// An 8-bit RGBA PNG of the texture's pixels, top row first.
		public byte[] EncodeToPNG()
		{
			Color32[] pixels = Pixels;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + m_Width * 4];
				for (int y = m_Height - 1; y >= 0; y--)
				{
					for (int x = 0; x < m_Width; x++)
					{
						Color32 c = pixels[y * m_Width + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					zlib.Write(row, 0, row.Length);
				}
			}

			MemoryStream png = new MemoryStream();
			png.Write(PngSignature, 0, PngSignature.Length);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, m_Width);
			WriteBigEndian(header, 4, m_Height);
			header[8] = 8;		// bit depth
			header[9] = 6;		// colour type: RGBA
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] word = new byte[4];
			WriteBigEndian(word, 0, data.Length);
			png.Write(word, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			png.Write(typeAndData, 0, typeAndData.Length);
			WriteBigEndian(word, 0, (int)Crc32.Compute(typeAndData));
			png.Write(word, 0, 4);
		}

		static void WriteBigEndian(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}
	}

	public class AudioClip : Object
	{
		readonly float m_Length;

		internal AudioClip(float length)
		{
			m_Length = length;
		}

		// Seconds.
		public float length { get { return m_Length; } }

		// The length of a RIFF/WAVE file: its data chunk's size over the bytes per second of its
		// fmt chunk.
		internal static bool ReadWavLength(byte[] data, out float length)
		{
			length = 0f;
			if (data == null || data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF"
				|| Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
			{
				return false;
			}
			int bytesPerSecond = 0;
			int offset = 12;
			while (offset + 8 <= data.Length)
			{
				string id = Encoding.ASCII.GetString(data, offset, 4);
				int size = BitConverter.ToInt32(data, offset + 4);
				if (id == "fmt " && size >= 12)
				{
					bytesPerSecond = BitConverter.ToInt32(data, offset + 16);
				}
				else if (id == "data")
				{
					if (bytesPerSecond <= 0)
					{
						return false;
					}
					length = (float)((double)(uint)size / bytesPerSecond);
					return true;
				}
				offset += 8 + size + (size & 1);
			}
			return false;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public byte[] bytes { get { return m_Bytes; } }

		// The bytes as UTF-8 (a leading byte-order mark is skipped).
		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}
	}

	// CRC-32 (the one of PNG and zip), used for PNG chunks and Animator.StringToHash.
	static class Crc32
	{
		static uint[] s_Table;

		public static uint Compute(byte[] data)
		{
			if (s_Table == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				s_Table = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc = s_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
