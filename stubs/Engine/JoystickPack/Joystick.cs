// Stand-in for Joystick Pack's Joystick (global namespace): Horizontal, Vertical and Direction follow
// the pointer dragged from the joystick's centre (its position, in screen pixels), over a radius of half
// its rect size (1 pixel when the rect has no size); the first child is the handle and is moved with
// it. The host drives it with Host.DragJoystick / Host.ReleaseJoystick.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] float handleRange = 1;
    [SerializeField] float deadZone = 0;
    Vector2 input = Vector2.zero;

    public float Horizontal { get { return input.x; } }
    public float Vertical { get { return input.y; } }
    public Vector2 Direction { get { return new Vector2(Horizontal, Vertical); } }

    internal Vector2 Centre
    {
        get { return new Vector2(transform.position.x, transform.position.y); }
    }

    Vector2 Radius
    {
        get
        {
            var rt = GetComponent<RectTransform>();
            Vector2 size = rt != null ? new Vector2(rt.rect.width, rt.rect.height) : Vector2.zero;
            return new Vector2(size.x > 0 ? size.x / 2 : 1, size.y > 0 ? size.y / 2 : 1);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = Radius;
        Vector2 offset = eventData.position - Centre;
        input = new Vector2(offset.x / radius.x, offset.y / radius.y);
        if (input.magnitude > 1)
        {
            input = input.normalized;
        }
        else if (input.magnitude < deadZone)
        {
            input = Vector2.zero;
        }
        MoveHandle(new Vector2(input.x * radius.x, input.y * radius.y) * handleRange);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        MoveHandle(Vector2.zero);
    }

    void MoveHandle(Vector2 position)
    {
        if (transform.childCount == 0)
        {
            return;
        }
        Transform handle = transform.GetChild(0);
        var rt = handle as RectTransform;
        if (rt != null)
        {
            rt.anchoredPosition = position;
        }
        else
        {
            handle.localPosition = position;
        }
    }
}
