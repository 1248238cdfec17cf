using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// On the discussion text of PanelRPCMessage: a click on one of its links hands the link's index
/// and id to PanelRPCMessage.OnClickLink.
/// </summary>
public class UITextRPCLinkClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        TextMeshProUGUI textRPC = GetComponent<TextMeshProUGUI>();
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(textRPC, eventData.position, null);

        if (linkIndex != -1)
        {
            PanelRPCMessage.Instance.OnClickLink(linkIndex, textRPC.textInfo.linkInfo[linkIndex].GetLinkID());
        }
    }
}
