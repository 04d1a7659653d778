// Stand-in for DOTween (DG.Tweening): ease, path and callback types used by the game.
namespace DG.Tweening
{
	/// <summary>Easing curves. Unset means the default (OutQuad). After Linear come the families in In, Out, InOut order.</summary>
	public enum Ease
	{
		Unset,
		Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InBack, OutBack, InOutBack
	}

	public enum PathType
	{
		Linear,
		CatmullRom
	}

	public enum PathMode
	{
		Ignore,
		Full3D,
		TopDown2D,
		Sidescroller2D
	}

	public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
