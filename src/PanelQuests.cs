/*
 * Lists quests as a grid: Refresh clears the grid and adds one UIItemPanelQuests per entry that
 * QuestsManager returns for new, available or pending quests, each set up with its progress data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;


public class PanelQuests : PanelBase
{
	public static PanelQuests Instance;
	public GameObject goGridLayout;
		
	// Use this for initialization
	void Start () 
	{
		// Instance stays null until Start runs, so callers reaching Refresh through it must wait
		// for that.
		Instance = this;
		this.Hide();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	internal void Refresh()
	{
		if(goGridLayout)
		{
			UtilsUnity.DeleteAllChildren(goGridLayout);

			List<DataItemQuestsProgress> listQuests = QuestsManager.GetOnlyNewAvailableOrPendingQuests();

			for(int i = 0; i < listQuests.Count; i++)
			{
				GameObject newItem = GameObject.Instantiate<GameObject>(RessourcesManager.Main.UIItemPanelQuests);
				newItem.GetComponent<UIItemPanelQuests>().Setup(listQuests[i]);
				newItem.transform.SetParent(goGridLayout.transform);
				newItem.transform.localScale = new Vector3(1,1,1);
			}
		}
	}
}
