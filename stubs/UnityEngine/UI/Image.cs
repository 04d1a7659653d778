// Stand-in for UnityEngine.UI.Image (engine UI): the sprite shown and its fill settings; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public Sprite sprite;

		public Type type = Type.Simple;

		float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		/// <summary>Sizes the rect to the sprite's pixel size; without a sprite nothing changes.</summary>
		public override void SetNativeSize()
		{
			var s = sprite;
			if (s == null || rectTransform == null)
			{
				return;
			}
			rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}
}
