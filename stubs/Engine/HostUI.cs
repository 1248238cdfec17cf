// Stand-in for the player's pointer on uGUI (the EventSystem's input module and raycaster): the host
// clicks, hovers and drags UI objects; pointer events reach the handlers as Unity's ExecuteEvents would
// (a press or click goes to the nearest object, from the target up, that handles it).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Presses and releases the pointer on go: pointer down, up and click handlers (Button.onClick,
        /// InputField selection), only when go and its parents are active and every CanvasGroup above
        /// it is interactable and blocks raycasts.
        /// </summary>
        public static void Click(GameObject go)
        {
            if (!Reachable(go, true))
            {
                return;
            }
            var ev = NewPointer(go);
            GameObject pressed = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
            ev.pointerPress = pressed;
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(ev));
            }
            else
            {
                Execute<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
            }
            ev.clickCount = 1;
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
        }

        /// <summary>The pointer enters go: enter handlers of go and each of its parents (when go is active and raycast-reachable).</summary>
        public static void PointerEnter(GameObject go)
        {
            if (!Reachable(go, false))
            {
                return;
            }
            var ev = NewPointer(go);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Invoke<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(ev));
            }
        }

        /// <summary>The pointer leaves go: exit handlers of go and each of its parents.</summary>
        public static void PointerExit(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            var ev = NewPointer(go);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Invoke<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(ev));
            }
        }

        /// <summary>Presses the joystick and drags the pointer to its centre + offset (screen pixels).</summary>
        public static void DragJoystick(Joystick joystick, Vector2 offset)
        {
            if (!Reachable(joystick.gameObject, false) || !joystick.isActiveAndEnabled)
            {
                return;
            }
            var ev = NewPointer(joystick.gameObject);
            ev.position = joystick.Centre + offset;
            ev.pressPosition = joystick.Centre;
            joystick.OnPointerDown(ev);
            joystick.OnDrag(ev);
        }

        /// <summary>Lifts the pointer off the joystick (it returns to the centre).</summary>
        public static void ReleaseJoystick(Joystick joystick)
        {
            var ev = NewPointer(joystick.gameObject);
            ev.position = joystick.Centre;
            joystick.OnPointerUp(ev);
        }

        /// <summary>Clears the statics of the UI and package stand-ins (called by Host.Reset).</summary>
        internal static void ResetUI()
        {
            EventSystem.ResetAll();
            DG.Tweening.DOTween.ResetAll();
            global::LeanTween.ResetAll();
            global::PlayInAppReview.ResetAll();
            global::WebSocket.CloseAll();
        }

        static bool Reachable(GameObject go, bool interactable)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && (!group.blocksRaycasts || (interactable && !group.interactable)))
                {
                    return false;
                }
            }
            return true;
        }

        static PointerEventData NewPointer(GameObject go)
        {
            var ev = new PointerEventData(EventSystem.current);
            ev.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            ev.pressPosition = ev.position;
            ev.button = PointerEventData.InputButton.Left;
            ev.pointerEnter = go;
            return ev;
        }

        /// <summary>Runs the handlers on the first object from go up that has one; returns that object.</summary>
        static GameObject Execute<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Invoke(t.gameObject, call))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Runs the enabled handlers on go itself; an exception is logged, as Unity's ExecuteEvents does.</summary>
        static bool Invoke<T>(GameObject go, Action<T> call) where T : class
        {
            var handlers = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled))
                {
                    handlers.Add(c as T);
                }
            }
            foreach (T h in handlers)
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }
    }
}
