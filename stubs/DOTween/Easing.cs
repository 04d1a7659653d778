// Stand-in for DOTween (DG.Tweening): the easing functions.
using System;

namespace DG.Tweening
{
	internal static class Easing
	{
		const float Overshoot = 1.70158f;

		/// <summary>Maps a linear 0..1 progress to the eased progress.</summary>
		public static float Evaluate(Ease ease, float t)
		{
			if (ease == Ease.Unset)
			{
				ease = Ease.OutQuad;
			}
			if (ease == Ease.Linear)
			{
				return t;
			}
			int family = ((int)ease - (int)Ease.InSine) / 3;
			int kind = ((int)ease - (int)Ease.InSine) % 3;
			switch (kind)
			{
				case 0:
					return In(family, t);
				case 1:
					return 1f - In(family, 1f - t);
				default:
					return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
			}
		}

		// The "in" form of each family; the out and in-out forms mirror it.
		static float In(int family, float t)
		{
			switch (family)
			{
				case 0:
					return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1:
					return t * t;
				case 2:
					return t * t * t;
				case 3:
					return t * t * t * t;
				case 4:
					return t * t * t * t * t;
				case 5:
					return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case 6:
					return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				default:
					return t * t * ((Overshoot + 1f) * t - Overshoot);
			}
		}
	}
}
