/*
 * Emoji picker: at start it fills a grid with one button per sprite in spritesEmojis, and each
 * button sends a CTSSendPlayerSmiley with the local player name and that sprite's index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelSmileys : PanelBase
{
	public GameObject goGridLayout;

	// Use this for initialization
	void Awake () 
	{
		this.Show();
	}

	void Start()
	{
		Refresh();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	public void Refresh()
	{
		if(goGridLayout)
		{
			UtilsUnity.DeleteAllChildren(goGridLayout);

			for(int i = 0; i < RessourcesManager.Main.spritesEmojis.Count; i++)
			{
				GameObject newItem = GameObject.Instantiate<GameObject>(RessourcesManager.Main.UIButtonItemPanelSmileys);
				newItem.GetComponentInChildren<Image>().sprite = RessourcesManager.Main.spritesEmojis[i];

				// The loop variable i is shared by all delegates, so its value is copied; without
				// the copy every button would send spritesEmojis.Count.
				int tempId = i;
				newItem.GetComponentInChildren<Button>().onClick.AddListener(delegate {
					
					Engine.Main.SendClass(new CTSSendPlayerSmiley()
					{
						From = Engine.GetAccount().playername,
						IndexSmiley = tempId
					 });

				 });

			
				newItem.transform.SetParent(goGridLayout.transform);
				newItem.transform.localScale = new Vector3(1,1,1);
			}
		}
	}
}
