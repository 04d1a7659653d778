// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game calls on transforms, canvas groups, images and texts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// ---- Transform ----

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Make(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, Lerp);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Make(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, Lerp);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.localPosition, v => target.localPosition = snapping ? Round(v) : v, endValue, duration, Lerp);
		}

		/// <summary>
		/// Shakes the scale by punch and back: vibrato swings that die out over the duration; elasticity (0..1)
		/// scales the swings past the start value.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 start = Vector3.zero;
			float swings = Math.Max(1, vibrato);
			elasticity = Math.Max(0f, Math.Min(1f, elasticity));
			var t = new Tweener(duration, () => start = target.localScale, f =>
			{
				float s = (float)Math.Sin(f * swings * Math.PI) * (1f - f);
				if (s < 0f)
				{
					s *= elasticity;
				}
				target.localScale = new Vector3(start.x + punch.x * s, start.y + punch.y * s, start.z + punch.z * s);
			});
			t.target = target;
			return t;
		}

		/// <summary>
		/// Moves the local position from where it is through the path's points (straight or Catmull-Rom curved),
		/// at about even speed. The mode and resolution only matter for drawing and orientation, which are not done.
		/// </summary>
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			Vector3[] points = null;
			float[] lengths = null;
			float total = 0f;
			var t = new Tweener(duration, () =>
			{
				points = new Vector3[path.Length + 1];
				points[0] = target.localPosition;
				Array.Copy(path, 0, points, 1, path.Length);
				lengths = new float[points.Length - 1];
				total = 0f;
				for (int i = 0; i < lengths.Length; i++)
				{
					lengths[i] = SegmentLength(points, i, pathType);
					total += lengths[i];
				}
			}, f =>
			{
				if (lengths.Length == 0)
				{
					return;
				}
				float dist = f * total;
				int i = 0;
				while (i < lengths.Length - 1 && dist > lengths[i])
				{
					dist -= lengths[i];
					i++;
				}
				float u = lengths[i] > 0f ? dist / lengths[i] : 1f;
				target.localPosition = PathPoint(points, i, u, pathType);
			});
			t.target = target;
			return t;
		}

		// ---- RectTransform ----

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v, endValue, duration, Lerp);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = snapping ? (float)Math.Round(x) : x; target.anchoredPosition = p; }, endValue, duration, Lerp);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = snapping ? (float)Math.Round(y) : y; target.anchoredPosition = p; }, endValue, duration, Lerp);
		}

		// ---- CanvasGroup, Image, Text ----

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp);
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return Make(target, () => target.color, c => target.color = c, endValue, duration, Lerp);
		}

		public static Tweener DOColor(this Text target, Color endValue, float duration)
		{
			return Make(target, () => target.color, c => target.color = c, endValue, duration, Lerp);
		}

		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			return Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerp);
		}

		// ---- helpers ----

		static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			var t = new Tweener(duration, () => start = get(), f => set(lerp(start, end, f)));
			t.target = target;
			return t;
		}

		static float Lerp(float a, float b, float f)
		{
			return a + (b - a) * f;
		}

		static Vector2 Lerp(Vector2 a, Vector2 b, float f)
		{
			return new Vector2(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f));
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float f)
		{
			return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
		}

		static Color Lerp(Color a, Color b, float f)
		{
			return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
		}

		static Vector3 Round(Vector3 v)
		{
			return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
		}

		// Point at u (0..1) of segment i (from points[i] to points[i + 1]).
		static Vector3 PathPoint(Vector3[] p, int i, float u, PathType type)
		{
			if (type == PathType.Linear)
			{
				return Lerp(p[i], p[i + 1], u);
			}
			Vector3 p0 = p[Math.Max(0, i - 1)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(p.Length - 1, i + 2)];
			return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
		}

		static float CatmullRom(float p0, float p1, float p2, float p3, float u)
		{
			float u2 = u * u, u3 = u2 * u;
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}

		// Length of segment i, measured along the curve in a few steps.
		static float SegmentLength(Vector3[] p, int i, PathType type)
		{
			// Every segment is measured in a fixed 10 steps and the resolution argument is ignored
			// in this stub, unlike DOTween, where resolution sets how finely a curved
			// (Catmull-Rom) path is subdivided, with higher values giving a more detailed curve.
			const int steps = 10;
			float len = 0f;
			Vector3 prev = p[i];
			for (int s = 1; s <= steps; s++)
			{
				Vector3 q = PathPoint(p, i, s / (float)steps, type);
				float dx = q.x - prev.x, dy = q.y - prev.y, dz = q.z - prev.z;
				len += (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
				prev = q;
			}
			return len;
		}
	}
}
