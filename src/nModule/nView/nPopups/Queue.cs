/*
 * Keeps popup views alive between uses and decides how a new popup relates to those already on
 * screen. On hide, a queue deactivates a view and files it in a static per-name cache that every
 * queue shares. Load reuses a view from that cache before creating one and parents it under the
 * loading queue. QueueSingle keeps one current view and hides it when another is shown. QueueStack
 * layers views in a static stack shared by every QueueStack instance.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
namespace nModule.nView.nPopups
{
	public abstract class Queue : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Save files views under their GameObject name, while Load looks up the requested popup
		/// name, ignoring case; a cached view is reused only when the two match.
		/// </summary>
		static Dictionary<string, Stack<View>> mCache = new Dictionary<string, Stack<View>>(StringComparer.InvariantCultureIgnoreCase);
		
		protected View Load(string name)
		{
			View     popup;
			Stack<View> stack;
			if (mCache.TryGetValue(name, out stack) && stack.Any())
			{
				popup                = stack.Pop();
				// A cached view may have been hidden by another queue, so its owner and parent are
				// reset on every reuse.
				popup.transform.SetParent(transform, false);
				popup.Queue          = this;
				return popup;
			}
			popup = ModulePopups.Create(name);
			popup.transform.SetParent(transform, false);
			popup.Queue          = this;
			return popup;
		}
		protected void Save(View view)
		{
			Stack<View> stack;
			if( mCache.TryGetValue(view.name,out stack))
			{
				stack.Push(view);
			}
			else
			{
				mCache[view.name] = new Stack<View>(new []{view});
			}
		}
		public abstract View Show(string name);
		public abstract void Hide(View view);
		public abstract void Hide();
	}

	public class QueueSingle : Queue
	{
		View mCurrent;
		public override View Show(string name)
		{
			// Load runs before the current view is hidden and cached. Showing a popup with the
			// current one's name therefore never returns the current instance; it takes another
			// cached view or creates a new one.
			View view = Load(name);
			Hide();
			mCurrent = view;
			// OnShow resets the view before SetActive triggers View.OnEnable and its show tween,
			// and before the caller configures the returned view.
			mCurrent.OnShow();
			view.transform.SetAsLastSibling();
			view.gameObject.SetActive(true);
			return view;
		}
		public override void Hide(View view)
		{
			if (mCurrent != null && mCurrent.GetInstanceID() == view.GetInstanceID())
			{
				mCurrent = null;
			}
			view.OnHide();
			view.gameObject.SetActive(false);
			Save(view);
		}
		public override void Hide()
		{
			if (mCurrent != null)
			{
				Hide(mCurrent);
				mCurrent = null;
			}
		}
	}

	public class QueueStack : Queue
	{
		static Stack<View> mStack = new Stack<View>();
		public override View Show(string name)
		{
			View view      = Load(name);
			mStack.Push(view);
			view.OnShow();
			view.transform.SetAsLastSibling();
			view.gameObject.SetActive(true);
			return view;
		}
		public override void Hide(View view)
		{
			// The top is popped; a lower view's entry is taken out from under the others, so a
			// later Hide() does not hide and cache it again.
			if (mStack.Any() && mStack.Peek().GetInstanceID() == view.GetInstanceID())
			{
				mStack.Pop();
			}
			else
			{
				// A Stack enumerates top first, so reversing before rebuilding keeps the order.
				// With A at the bottom, then B, then C on top, hiding B filters to C, A, reverses
				// to A, C, and rebuilds with C on top.
				mStack = new Stack<View>(mStack.Where(v => v.GetInstanceID() != view.GetInstanceID()).Reverse());
			}
			view.OnHide();
			view.gameObject.SetActive(false);
			Save(view);
		}
		public override void Hide()
		{
			if (mStack.Any())
			{
				// The view is popped before Hide(view), so that call finds a different top or an
				// empty stack and takes the rebuild path, which removes nothing more.
				var view = mStack.Pop();
				Hide(view);
			}
		}
	}
}
