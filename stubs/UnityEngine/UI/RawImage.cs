// Stand-in for UnityEngine.UI.RawImage (engine UI): the texture shown and its UV rectangle; nothing is drawn.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Texture texture;

		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>Sizes the rect to the shown part of the texture; without a texture nothing changes.</summary>
		public override void SetNativeSize()
		{
			if (texture == null || rectTransform == null)
			{
				return;
			}
			rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
		}
	}
}
