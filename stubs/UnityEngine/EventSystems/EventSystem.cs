// Stand-in for UnityEngine.EventSystems.EventSystem (engine UI): the current event system, its selection and drag threshold.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		/// <summary>The last enabled event system.</summary>
		public static EventSystem current { get; set; }

		public int pixelDragThreshold = 10;

		[field: System.NonSerialized]
		public GameObject currentSelectedGameObject { get; private set; }

		bool alreadySelecting;

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
			base.OnDisable();
		}

		/// <summary>
		/// Moves the selection; the UI components notified are the Selectables of the old and new
		/// objects (OnDeselect / OnSelect).
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (alreadySelecting || selected == currentSelectedGameObject)
			{
				return;
			}
			alreadySelecting = true;
			var old = currentSelectedGameObject;
			currentSelectedGameObject = selected;
			if (old != null)
			{
				foreach (var s in old.GetComponents<UI.Selectable>())
				{
					s.OnDeselect(new BaseEventData(this));
				}
			}
			if (selected != null)
			{
				foreach (var s in selected.GetComponents<UI.Selectable>())
				{
					s.OnSelect(new BaseEventData(this));
				}
			}
			alreadySelecting = false;
		}
	}
}
