// Stand-in for UnityEngine.UI.ScrollRect (engine UI): content position against the viewport as normalized positions, with onValueChanged; there is no dragging.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Positions compare the content's rectangle with the viewport's (the ScrollRect's own rect
	/// when there is no viewport): 0 shows the content's left / bottom edge, 1 its right / top edge.
	/// onValueChanged is raised in LateUpdate when the content moved or changed size since the last
	/// frame, as in the engine.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public bool inertia = true;

		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); }
			set { m_OnValueChanged = value; }
		}

		Vector2 prevPosition;
		Vector2 prevContentSize;
		Vector2 prevViewSize;
		bool hasPrev;

		RectTransform ViewRect
		{
			get { return viewport != null ? viewport : transform as RectTransform; }
		}

		/// <summary>Stays zero: nothing drags the content here.</summary>
		public Vector2 velocity { get; set; }

		/// <summary>The content's rectangle in the view's space (positions only; scale is ignored).</summary>
		Rect ContentBounds()
		{
			var r = content.rect;
			var view = ViewRect;
			var p = view != null ? content.position - view.position : content.localPosition;
			return new Rect(p.x + r.x, p.y + r.y, r.width, r.height);
		}

		Rect ViewBounds()
		{
			var view = ViewRect;
			return view != null ? view.rect : new Rect(0f, 0f, 0f, 0f);
		}

		float GetNormalized(int axis)
		{
			if (content == null)
			{
				return 0f;
			}
			var c = ContentBounds();
			var v = ViewBounds();
			var cMin = axis == 0 ? c.xMin : c.yMin;
			var vMin = axis == 0 ? v.xMin : v.yMin;
			var hidden = axis == 0 ? c.width - v.width : c.height - v.height;
			if (hidden <= 0f)
			{
				return vMin > cMin ? 1f : 0f;
			}
			return (vMin - cMin) / hidden;
		}

		void SetNormalized(float value, int axis)
		{
			if (content == null)
			{
				return;
			}
			var c = ContentBounds();
			var v = ViewBounds();
			var cMin = axis == 0 ? c.xMin : c.yMin;
			var vMin = axis == 0 ? v.xMin : v.yMin;
			var hidden = axis == 0 ? c.width - v.width : c.height - v.height;
			// Where the content's min edge must go for this value; the content moves by the difference.
			var shift = vMin - value * hidden - cMin;
			if (Mathf.Abs(shift) < 0.01f)
			{
				return;
			}
			var pos = content.anchoredPosition;
			if (axis == 0)
			{
				pos.x += shift;
			}
			else
			{
				pos.y += shift;
			}
			content.anchoredPosition = pos;
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalized(0); }
			set { SetNormalized(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalized(1); }
			set { SetNormalized(value, 1); }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalized(value.x, 0);
				SetNormalized(value.y, 1);
			}
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			hasPrev = false;
		}

		protected virtual void LateUpdate()
		{
			if (content == null)
			{
				return;
			}
			var position = content.anchoredPosition;
			var contentSize = content.rect.size;
			var viewSize = ViewBounds().size;
			var changed = hasPrev && (position != prevPosition || contentSize != prevContentSize || viewSize != prevViewSize);
			prevPosition = position;
			prevContentSize = contentSize;
			prevViewSize = viewSize;
			hasPrev = true;
			if (changed)
			{
				onValueChanged.Invoke(normalizedPosition);
			}
		}
	}
}
