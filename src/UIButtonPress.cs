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
    /// Entering counts as pressed even with no button held, so hovering alone starts the repeat.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        Pressed = true;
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
