/*
 * Shows a preloader canvas, keeping the mark object only in the editor, and destroys itself at the
 * first of three state signals: login phase reaching retry or login, the terms window turning
 * visible, or any server time change.
 */
using nState;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace nCore
{
	public class Preloader : MonoBehaviour
	{
		public Main main;
		public Canvas canvas;
		public GameObject mark;

		void Awake()
		{
			if (!Application.isEditor)
			{
				Destroy(mark);
			}
		}

		void Start()
		{
			canvas.worldCamera = Camera.main;

			canvas.gameObject.SetActive(true);

			main.STATE.VIEW.WINDOW.login.phase.Watch(HidePreloaderPhase);
			main.STATE.VIEW.WINDOW.terms.visible.Watch(HidePreloaderTerms);
			main.STATE.app.serverUnixTime.Watch(HidePreloaderTime);
		}

		private void HidePreloaderPhase(State.LoginPhase phase)
		{
			if (phase == State.LoginPhase.CONNECTING_RETRY ||
			    phase == State.LoginPhase.LOGIN)
			{
				HidePreloader();
			}
		}

		private void HidePreloaderTerms(bool visible)
		{
			if (visible) HidePreloader();
		}

		private void HidePreloaderTime(long time)
		{
			HidePreloader();
		}

		private void HidePreloader()
		{
			// All three watchers are removed first, so later changes do not call into the
			// destroyed preloader.
			main.STATE.VIEW.WINDOW.login.phase.StopWatch(HidePreloaderPhase);
			main.STATE.VIEW.WINDOW.terms.visible.StopWatch(HidePreloaderTerms);
			main.STATE.app.serverUnixTime.StopWatch(HidePreloaderTime);

			Destroy(gameObject);
		}
	}
}
