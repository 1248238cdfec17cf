using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PanelSelectSeeds : PanelBase
{
	public GameObject goContent;
	float margin = 5;
	List<UIStackPlantSeed> stacks;

	// Use this for initialization
	void Start () 
	{
		CanvasInterface.Instance.panelSelectSeeds = this;
		this.Hide();

		stacks = new List<UIStackPlantSeed>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	internal void Refresh()
	{
		int i = 0;

		Log.show("Refresh()");

		// The stacks of the previous refresh are removed before the list is built again.
		foreach (UIStackPlantSeed oldStack in stacks)
		{
			Destroy(oldStack.gameObject);
		}
		stacks.Clear();

		// Only SEED_ECALUPTOS stacks are added. i counts only those stacks, so the layout has no
		// gaps.
		foreach (SkInventoryStack stack in Engine.GetAccount().StacksInventory)
		{
			if(stack.ItemId == EnumItemId.SEED_ECALUPTOS)
			{
				Log.show("AddStack(stack, i);");
				AddStack(stack, i);
				i++;
			}
		}
	}

	void AddStack(SkInventoryStack stack, int indexX)
	{
		GameObject newStack = GameObject.Instantiate<GameObject>(RessourcesManager.Main.UIStackPlantSeed);
		newStack.transform.SetParent(goContent.transform);
		// Stacks run left to right, 100 units wide with margin gaps. For example, index 2 gives x
		// = 200 + 10 + 5 = 215.
		newStack.transform.localPosition = new Vector2(100*indexX + (margin*indexX) + margin, -margin);
		stacks.Add(newStack.GetComponent<UIStackPlantSeed>());
	}

}
