// Stand-in for UnityEngine (engine core): Transform hierarchy (position and scale, no rotation) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentT;
		private Vector3 localPos;
		private Vector3 localScl = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT))
			{
				return;
			}
			GameObject go = gameObject;
			bool before = go.activeInHierarchy;
			Vector3 wp = position;
			Vector3 ws = lossyScale;
			if (parentT != null)
			{
				parentT.children.Remove(this);
			}
			else
			{
				Loop.RemoveRoot(go);
			}
			parentT = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			else if (!go.destroyed)
			{
				Loop.AddRoot(go);
			}
			if (worldPositionStays)
			{
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				position = wp;
			}
			if (!go.destroyed)
			{
				Loop.ActivationChanged(go, before);
			}
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public int GetSiblingIndex()
		{
			return parentT != null ? parentT.children.IndexOf(this) : Loop.RootIndex(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentT == null)
			{
				Loop.SetRootIndex(gameObject, index);
				return;
			}
			List<Transform> list = parentT.children;
			list.Remove(this);
			list.Insert(index < 0 ? 0 : index > list.Count ? list.Count : index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>A direct child by name, or a path "a/b/c" below this transform.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public virtual Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		/// <summary>
		/// This applies scale and offset only, with no rotation, whereas Unity also applies the
		/// transform's rotation. position, InverseTransformPoint and SetParent follow the same
		/// rule.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			return position + Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = p - position;
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		internal virtual void CopyFrom(Transform from)
		{
			localPos = from.localPos;
			localScl = from.localScl;
		}
	}

	/// <summary>Every GameObject of the stand-in carries a RectTransform. localPosition follows from the anchors,
	/// the pivot, anchoredPosition and the parent's rect, as in Unity.</summary>
	public sealed class RectTransform : Transform
	{
		private Vector2 anchorMinV = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMaxV = new Vector2(0.5f, 0.5f);
		private Vector2 pivotV = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDeltaV = new Vector2(100f, 100f);
		private Vector3 anchoredPos;

		public Vector2 anchorMin
		{
			get { return anchorMinV; }
			set { anchorMinV = value; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxV; }
			set { anchorMaxV = value; }
		}

		public Vector2 pivot
		{
			get { return pivotV; }
			set { pivotV = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaV; }
			set { sizeDeltaV = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return anchoredPos; }
			set { anchoredPos = new Vector3(value.x, value.y, anchoredPos.z); }
		}

		private Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		// Where the pivot sits when anchoredPosition is zero, in the parent's local space.
		private Vector2 Reference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = anchorMinV + Vector2.Scale(anchorMaxV - anchorMinV, pivotV);
				return pr.min + Vector2.Scale(a, pr.size);
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 r = Reference;
				return new Vector3(r.x + anchoredPos.x, r.y + anchoredPos.y, anchoredPos.z);
			}
			set
			{
				Vector2 r = Reference;
				anchoredPos = new Vector3(value.x - r.x, value.y - r.y, value.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = sizeDeltaV + Vector2.Scale(anchorMaxV - anchorMinV, ParentRect.size);
				return new Rect(-pivotV.x * s.x, -pivotV.y * s.y, s.x, s.y);
			}
		}

		internal override void CopyFrom(Transform from)
		{
			base.CopyFrom(from);
			if (from is RectTransform r)
			{
				anchorMinV = r.anchorMinV;
				anchorMaxV = r.anchorMaxV;
				pivotV = r.pivotV;
				sizeDeltaV = r.sizeDeltaV;
				anchoredPos = r.anchoredPos;
			}
		}
	}

	/// <summary>Screen space is the overlay canvas's world space (no camera projection).</summary>
	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the world x and y are returned unchanged. Unity does this only
		/// when cam is null; otherwise it projects the point through the camera.
		/// </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return new Vector2(worldPoint.x, worldPoint.y);
		}

		/// <summary>
		/// The camera is ignored and the result is always true. In Unity, with a camera, the screen
		/// point is cast as a ray, and false comes back when the ray misses the rectangle's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return true;
		}
	}
}
