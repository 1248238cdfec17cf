/*
 * Base for panels that show and hide by changing their CanvasGroup instead of deactivating the
 * object, so their scripts keep running while hidden. Awake hides the panel and wires every
 * ButtonClose child to Hide. Show and Hide call the OnShow and OnHide hooks, and IsHidden reads
 * the state back from alpha.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class PanelBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public virtual void OnHide() {

    }

    public virtual void OnShow() {

    }

    protected void Awake()
    {
        // Every panel starts hidden from here. Subclasses that declare their own Awake must call
        // base.Awake, as PanelInventory and PanelMerchant do.
        Hide();
        InitButtonClose();
    }

    void InitButtonClose()
    {
        foreach(ButtonClose button in GetComponentsInChildren<ButtonClose>())
        {
            button.gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                Hide();
            });
        }
    }
    public void Toggle()
    {
        if (IsHidden())
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    void Start()
    {
    }
    void Update()
    {

    }

    public void Hide()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        OnHide();
    }

    public void Show()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        OnShow();
    }

    public bool IsHidden()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        // Only an alpha of exactly 0 counts as hidden, so a partly faded panel reads as shown and
        // Toggle would hide it.
        if (canvasGroup.alpha == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void OnBeginDrag(PointerEventData data)
    {
    }

    public void OnDrag(PointerEventData data)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
