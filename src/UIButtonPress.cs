using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector] public bool Pressed;

	public UnityEngine.Events.UnityEvent onPressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        Pressed = true;
        Debug.Log("OnPointerDown");
    }

    /// <summary>
    /// Entering counts as pressed only with the pointer held, as a finger sliding onto the button;
    /// hovering alone does not start the repeat.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        Pressed = Input.GetMouseButton(0);
        Debug.Log("OnPointerEnter");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Pressed = false;
        Debug.Log("OnPointerExit");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Pressed = false;
        Debug.Log("OnPointerUp");
    }

    /// <summary>
    /// onPressed fires once per frame while pressed, so the repeat rate follows the frame rate.
    /// </summary>
    public void Update()
    {
        if(Pressed)
        {
			onPressed.Invoke();
        }
    }
}
