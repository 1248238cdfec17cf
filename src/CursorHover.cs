/*
 * Tracks whether the pointer is over this object, using both the physics mouse callbacks and the
 * UI pointer events. While the flag is set, it asks CursorManager for the hand cursor on every
 * Update and LateUpdate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class CursorHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
    bool isMouseOver;
    void OnMouseOver()
    {
        isMouseOver = true;

        CursorManager.changeCursorToHand();
    }
    /// <summary>
    /// Exit only clears the flag; nothing here switches the cursor back to the arrow.
    /// </summary>
    void OnMouseExit()
    {
        isMouseOver = false;
    }
    public void OnPointerEnter(PointerEventData eventData) {
        isMouseOver = true;
    }
    public void OnPointerMove(PointerEventData eventData) {

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isMouseOver = false;
    }
    void UpdateHoverState(bool hovered)
    {
        
    }
    public void Update()
    {
        if (isMouseOver)
        {
            CursorManager.changeCursorToHand();
        }
    }
    public void LateUpdate()
    {
        if (isMouseOver)
        {
            CursorManager.changeCursorToHand();
        }
    }
}
