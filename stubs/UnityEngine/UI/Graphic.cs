// Stand-in for UnityEngine.UI.Graphic / MaskableGraphic (engine UI): colour and fade state of a drawable UI element; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		[System.NonSerialized]
		Coroutine fade;

		/// <summary>
		/// The alpha the renderer multiplies the colour with; CrossFadeAlpha moves it, the colour stays.
		/// </summary>
		public float canvasAlpha { get; private set; } = 1f;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>Sizes the rect to the natural size of what the graphic shows.</summary>
		public virtual void SetNativeSize()
		{
		}

		/// <summary>
		/// Fades canvasAlpha to alpha over duration seconds (real time when ignoreTimeScale). A zero
		/// duration, or an inactive object, sets it at once.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (fade != null)
			{
				StopCoroutine(fade);
				fade = null;
			}
			if (duration <= 0f || !IsActive())
			{
				canvasAlpha = alpha;
				return;
			}
			fade = StartCoroutine(Fade(canvasAlpha, alpha, duration, ignoreTimeScale));
		}

		IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
		{
			var elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasAlpha = Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
				yield return null;
			}
			canvasAlpha = to;
			fade = null;
		}

		protected override void OnDisable()
		{
			// A fade stops with the object and the alpha stays where it got to.
			if (fade != null)
			{
				StopCoroutine(fade);
				fade = null;
			}
			base.OnDisable();
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
