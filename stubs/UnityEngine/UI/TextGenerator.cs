// Stand-in for UnityEngine.TextGenerator / TextGenerationSettings, FontStyle, TextAnchor (engine text layout): measures text with a fixed per-character estimate, there are no font metrics.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float lineSpacing;
		public bool richText;
		public TextAnchor textAnchor;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public float scaleFactor;
		/// <summary>The box to lay out in; a width above zero wraps lines at word boundaries.</summary>
		public Vector2 generationExtents;
	}

	/// <summary>
	/// Every character is taken as 0.55 of the font size wide (0.6 in bold) and a line as 1.15 of it
	/// high, times the line spacing. Rich-text tags take no room when rich text is on.
	/// </summary>
	public class TextGenerator
	{
		static readonly Regex Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			var widest = 0f;
			foreach (var line in Layout(str, settings))
			{
				widest = Mathf.Max(widest, line.Length * CharWidth(settings));
			}
			return widest;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			return Layout(str, settings).Length * LineHeight(settings);
		}

		static float Size(TextGenerationSettings settings)
		{
			var size = settings.fontSize > 0 ? settings.fontSize : 14;
			return size * (settings.scaleFactor > 0f ? settings.scaleFactor : 1f);
		}

		static float CharWidth(TextGenerationSettings settings)
		{
			var bold = settings.fontStyle == FontStyle.Bold || settings.fontStyle == FontStyle.BoldAndItalic;
			return Size(settings) * (bold ? 0.6f : 0.55f);
		}

		static float LineHeight(TextGenerationSettings settings)
		{
			var spacing = settings.lineSpacing > 0f ? settings.lineSpacing : 1f;
			return Size(settings) * 1.15f * spacing;
		}

		/// <summary>Splits the text into its laid-out lines.</summary>
		static string[] Layout(string str, TextGenerationSettings settings)
		{
			str = str ?? string.Empty;
			if (settings.richText)
			{
				str = Tags.Replace(str, string.Empty);
			}
			var lines = new System.Collections.Generic.List<string>();
			var maxChars = settings.generationExtents.x > 0f
				? Mathf.Max(1, Mathf.FloorToInt(settings.generationExtents.x / CharWidth(settings)))
				: int.MaxValue;
			foreach (var raw in str.Split('\n'))
			{
				var rest = raw;
				while (rest.Length > maxChars)
				{
					// Breaks at the last space that fits, or mid-word when there is none.
					var cut = rest.LastIndexOf(' ', maxChars);
					if (cut <= 0)
					{
						cut = maxChars;
					}
					lines.Add(rest.Substring(0, cut));
					rest = rest.Substring(cut).TrimStart(' ');
				}
				lines.Add(rest);
			}
			return lines.ToArray();
		}
	}
}
