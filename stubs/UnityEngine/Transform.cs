// Stand-in for UnityEngine (engine core): Transform hierarchy and RectTransform layout values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentT;
		private Vector3 localPos;
		private Quaternion localRot = Quaternion.identity;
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
			Quaternion wr = rotation;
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
				position = wp;
				rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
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

		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public int hierarchyCount => GetComponentsInChildren<Transform>(true).Length;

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
			if (index < 0)
			{
				index = 0;
			}
			list.Insert(index > list.Count ? list.Count : index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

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

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentT)
			{
				if (ReferenceEquals(t, p))
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray())
			{
				c.SetParent(null, true);
			}
		}

		public virtual Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		public Vector3 TransformVector(Vector3 v)
		{
			return rotation * Vector3.Scale(lossyScale, v);
		}

		public void Translate(Vector3 t, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(t) : t;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self)
			{
				localRot = localRot * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		public void LookAt(Transform target)
		{
		}

		internal void CopyLocal(Transform from)
		{
			localPos = from.localPos;
			localRot = from.localRot;
			localScl = from.localScl;
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Edge
		{
			Left,
			Right,
			Top,
			Bottom
		}

		public enum Axis
		{
			Horizontal,
			Vertical
		}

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

		public Vector3 anchoredPosition3D
		{
			get { return anchoredPos; }
			set { anchoredPos = value; }
		}

		private Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		private Vector2 Size
		{
			get
			{
				Rect pr = ParentRect;
				return sizeDeltaV + Vector2.Scale(anchorMaxV - anchorMinV, pr.size);
			}
		}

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
				Vector2 s = Size;
				return new Rect(-pivotV.x * s.x, -pivotV.y * s.y, s.x, s.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDeltaV, pivotV); }
			set
			{
				Vector2 max = offsetMax;
				SetOffsets(value, max);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDeltaV, Vector2.one - pivotV); }
			set
			{
				Vector2 min = offsetMin;
				SetOffsets(min, value);
			}
		}

		private void SetOffsets(Vector2 min, Vector2 max)
		{
			sizeDeltaV = max - min;
			anchoredPosition = min + Vector2.Scale(sizeDeltaV, pivotV);
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect pr = ParentRect;
			int i = (int)axis;
			Vector2 sd = sizeDeltaV;
			sd[i] = size - pr.size[i] * (anchorMaxV[i] - anchorMinV[i]);
			sizeDeltaV = sd;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Left || edge == Edge.Right ? 0 : 1;
			bool end = edge == Edge.Right || edge == Edge.Top;
			Vector2 amin = anchorMinV, amax = anchorMaxV, sd = sizeDeltaV, ap = anchoredPosition;
			amin[axis] = end ? 1f : 0f;
			amax[axis] = amin[axis];
			sd[axis] = size;
			ap[axis] = end ? -inset - size * (1f - pivotV[axis]) : inset + size * pivotV[axis];
			anchorMinV = amin;
			anchorMaxV = amax;
			sizeDeltaV = sd;
			anchoredPosition = ap;
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0f);
			corners[1] = new Vector3(r.xMin, r.yMax, 0f);
			corners[2] = new Vector3(r.xMax, r.yMax, 0f);
			corners[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++)
			{
				corners[i] = TransformPoint(corners[i]);
			}
		}

		public void ForceUpdateRectTransforms()
		{
		}

		internal void CopyRect(RectTransform from)
		{
			anchorMinV = from.anchorMinV;
			anchorMaxV = from.anchorMaxV;
			pivotV = from.pivotV;
			sizeDeltaV = from.sizeDeltaV;
			anchoredPos = from.anchoredPos;
		}
	}
}

namespace UnityEngine
{
	/// <summary>Screen space is the overlay canvas's world space (no camera projection).</summary>
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return new Vector2(worldPoint.x, worldPoint.y);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
			return rect.rect.Contains(local);
		}
	}
}
