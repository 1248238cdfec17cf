using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows its text in the tooltip while the pointer is over it; ShortcutManager clicks its button
/// on keyCodeShortcut.
/// </summary>
public class TooltipSourceHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string text;
    public KeyCode keyCodeShortcut;

    public void OnPointerEnter(PointerEventData eventData)
    {
        PanelTooltip.ShowText(text);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PanelTooltip.HideMe();
    }
}
