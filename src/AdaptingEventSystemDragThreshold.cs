using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// settings drag threshold based on screen density and settings value
/// </summary>
[RequireComponent(typeof(EventSystem))]
public class AdaptingEventSystemDragThreshold : MonoBehaviour
{
    private EventSystem eventSystem;

    /// <summary>
    /// drag threshold in pixels at 96 dpi
    /// </summary>
    public float referencePixelDrag = 10.0f;

    void Awake()
    {
        var dpi = 96;
        EventSystem es = GetComponent<EventSystem>();
        // Scales the threshold with screen density, e.g. at 480 dpi: 480 / 96 * 10 = 50 px. When
        // Screen.dpi reports 0, the threshold becomes 0.
        es.pixelDragThreshold = Mathf.RoundToInt(Screen.dpi / dpi * referencePixelDrag);        
    }
}
