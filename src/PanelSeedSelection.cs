/*
 * Seed picker for a plant: OpenForSelection shows the panel, clears the cell container and adds
 * one inventory cell per matching item. Clicking a cell plants that item on the given plant object
 * and hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class PanelSeedSelection : PanelBase
{
	public static PanelSeedSelection Instance;

	public GameObject goItemsCellsContainer;

	void Awake()
	{
		Instance = this;
		base.Awake();
		this.Hide();
	}

	// Use this for initialization
	void Start () 
	{
		this.Hide();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OpenForSelection(GameObject goPlayerPlant)
	{
		this.Show();

		if(goItemsCellsContainer)
		{
			UtilsUnity.DeleteAllChildren(goItemsCellsContainer);
		}

		// Only resource items whose sprite_id is listed in seeds are offered; with no match the
		// panel opens empty.
		int[] seeds = {0};

		foreach (GdbCharacterInventoryItem inventoryItem in Engine.GetAccount().ItemsInventory.FindAll(item => item.type == "resource"  && seeds.Contains(item.sprite_id)))
		{
			GameObject newCell = GameObject.Instantiate<GameObject>(RessourcesManager.Main.UIInventoryItem);
			newCell.transform.SetParent(goItemsCellsContainer.transform);
			newCell.transform.localScale = Vector3.one;

			newCell.GetComponent<UIInventoryItem>().Setup(inventoryItem.type, inventoryItem.quantity, inventoryItem.sprite_id, true);

			
			newCell.GetComponentInChildren<Button>().onClick.AddListener(delegate {
				
				// The foreach variable is captured per iteration, so each cell plants its own
				// item.
				goPlayerPlant.GetComponent<PlayerPlant>().PlantSeed(inventoryItem);
				this.Hide();
			});

		}

	}
}
