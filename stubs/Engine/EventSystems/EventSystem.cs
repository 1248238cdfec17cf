// Stand-in for UnityEngine.EventSystems.EventSystem (uGUI): keeps the selected UI object; whether the
// pointer is over UI is the host's flag (Host.PointerOverGameObject).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        /// <summary>The first enabled EventSystem; when the scenes hold none, one is made on a kept object.</summary>
        public static EventSystem current
        {
            // Creates a kept EventSystem when none exists; Unity's EventSystem.current returns
            // null instead.
            get
            {
                systems.RemoveAll(s => s == null);
                if (systems.Count == 0)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    var system = go.AddComponent<EventSystem>();
                    if (!systems.Contains(system))
                    {
                        systems.Add(system);
                    }
                }
                return systems[0];
            }
            set
            {
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected != null ? selected : null; }
        }

        protected virtual void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// Only stores the object; Unity's version also sends deselect and select events to the old
        /// and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            this.selected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return Host.PointerOverGameObject;
        }

        internal static void ResetAll()
        {
            systems.Clear();
        }
    }
}
