using UnityEngine;

public class UIItemPanelQuests : MonoBehaviour
{
    public void Setup(DataItemQuestsProgress dataItemQuestsProgress)
    {
    }
}
