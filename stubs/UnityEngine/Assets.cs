// Stand-in for UnityEngine (engine core): assets as plain holders (Texture2D, Sprite, AudioClip, TextAsset...).
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = type.Name;
			return o;
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		DXT1 = 10,
		DXT5 = 12,
		ETC_RGB4 = 34
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		private Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			name = "";
		}

		public TextureFormat format { get; private set; }
		public static Texture2D whiteTexture => new Texture2D(4, 4);
		public static Texture2D blackTexture => new Texture2D(4, 4);
		internal byte[] encoded;

		/// <summary>Reads the size from PNG or JPEG bytes; false if they are neither.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			if (!ImageSize.Read(data, out int w, out int h))
			{
				width = 8;
				height = 8;
				return false;
			}
			width = w;
			height = h;
			encoded = data;
			pixels = null;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return encoded;
		}

		public byte[] EncodeToJPG(int quality = 75)
		{
			return encoded;
		}

		public bool Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = null;
			return true;
		}

		public void SetPixel(int x, int y, Color c)
		{
			Pixels()[y * width + x] = c;
		}

		public Color GetPixel(int x, int y)
		{
			return Pixels()[y * width + x];
		}

		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels();
			for (int i = 0; i < p.Length && i < colors.Length; i++)
			{
				p[i] = colors[i];
			}
		}

		public Color[] GetPixels()
		{
			Color32[] p = Pixels();
			var result = new Color[p.Length];
			for (int i = 0; i < p.Length; i++)
			{
				result[i] = p[i];
			}
			return result;
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels().Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, Pixels(), Math.Min(colors.Length, Pixels().Length));
		}

		private Color32[] Pixels()
		{
			if (pixels == null || pixels.Length != width * height)
			{
				pixels = new Color32[width * height];
			}
			return pixels;
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}
	}

	internal static class ImageSize
	{
		internal static bool Read(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24)
			{
				return false;
			}
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = BigEndian(d, 16);
				h = BigEndian(d, 20);
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF)
					{
						i++;
						continue;
					}
					byte marker = d[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					int len = (d[i + 2] << 8) | d[i + 3];
					// Start-of-frame markers C0..CF except C4 (DHT), C8 (JPG) and CC (DAC) carry the size.
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			return tex.LoadImage(data, markNonReadable);
		}
	}

	public enum SpriteMeshType
	{
		FullRect,
		Tight
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
		}
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public bool LoadAudioData() => true;
	}

	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? "");
			name = "";
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
			name = "";
		}

		public string text => Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Font : Object
	{
		public int fontSize { get; private set; }
		public bool dynamic => true;

		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			return new Font(fontname) { fontSize = size };
		}
	}
}
