// Stand-in for UnityEngine (engine core): assets as plain holders (Texture2D, Sprite, AudioClip, TextAsset, Font).
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = type.Name;
			return o;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		/// <summary>Reads the size from PNG or JPEG bytes; false (and an 8x8 texture, as Unity's error image) otherwise.</summary>
		public bool LoadImage(byte[] data)
		{
			if (!ImageSize.Read(data, out int w, out int h))
			{
				width = 8;
				height = 8;
				return false;
			}
			width = w;
			height = h;
			return true;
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
				// IHDR is the first chunk: width and height big-endian at 16 and 20.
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

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; set by whoever makes the clip.</summary>
		public float length { get; set; }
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
		public override string ToString() => text;
	}

	public class Font : Object
	{
		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			return new Font { name = fontname };
		}
	}
}
