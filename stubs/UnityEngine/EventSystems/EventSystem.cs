// Stand-in for UnityEngine.EventSystems: EventSystem (current is the last one enabled), PointerEventData and
// RaycastResult. There are no UI raycasters here, so RaycastAll finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }
}
