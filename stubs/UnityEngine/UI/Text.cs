// Stand-in for UnityEngine.UI.Text (engine UI): the label's text and font settings; measuring goes through TextGenerator.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;

		TextGenerator generator;

		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle = FontStyle.Normal;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;

		/// <summary>Null reads back as the empty string, as in the engine.</summary>
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public TextGenerator cachedTextGenerator
		{
			get { return generator ?? (generator = new TextGenerator()); }
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings
			{
				font = font,
				fontSize = fontSize,
				fontStyle = fontStyle,
				lineSpacing = lineSpacing,
				richText = supportRichText,
				textAnchor = alignment,
				resizeTextForBestFit = resizeTextForBestFit,
				resizeTextMinSize = resizeTextMinSize,
				resizeTextMaxSize = resizeTextMaxSize,
				generationExtents = extents,
				scaleFactor = 1f
			};
		}
	}
}
