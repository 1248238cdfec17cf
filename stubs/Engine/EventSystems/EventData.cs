// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (uGUI): what the host's
// pointer events carry.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored, and selectedObject uses EventSystem.current; Unity
        /// keeps and uses the given system.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public GameObject selectedObject
        {
            get { return EventSystem.current.currentSelectedGameObject; }
            set { EventSystem.current.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public InputButton button;
        public int clickCount;
        public GameObject pointerEnter;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
