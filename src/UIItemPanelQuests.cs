/*
 * Fills a quest row with the objective text and the current counter as a plain number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemPanelQuests : MonoBehaviour
{
    public GameObject goTextObjective;
    public GameObject goTextProgress;

    public void Setup(DataItemQuestsProgress dataItemQuestsProgress)
    {
        goTextObjective.GetComponent<Text>().text = dataItemQuestsProgress.objectiveText;
        goTextProgress.GetComponent<Text>().text = dataItemQuestsProgress.objectiveCurrentCounter.ToString();
    }
}
