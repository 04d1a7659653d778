// Stand-in for UnityEngine.EventSystems (engine UI events): the data handed to event handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			currentEventSystem = eventSystem;
		}

		public EventSystem currentEventSystem { get; private set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		/// <summary>The pointer's move since the last event.</summary>
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		/// <summary>The object that got the press.</summary>
		public GameObject pointerPress { get; set; }
	}
}
