/*
 * Shows another player's profile: the name label, two translated buttons and a grid of
 * chat-command buttons. ShowProfile stores the username that Refresh reads, so ShowProfile must
 * run first. Refresh then rebuilds the grid from the local account's role, and each generated
 * button fills the chat input with a template for that username and closes the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


public class PanelProfilPlayerCharacter : PanelBase
{
	public GameObject goTextUsername;
	GameObject goButtonAddFriend;
	GameObject goButtonPrivateMessage;
	public GameObject goGridLayout;

	private string Username;

	// Use this for initialization
	void Start () 
	{
		// Registers itself on the shared canvas so other code can reach it through
		// CanvasInterface, then stays hidden until ShowProfile is called.
		CanvasInterface.Instance.panelCharacterProfil = this;
		this.Hide();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void ShowProfile(string username)
	{

		this.Username = username;

		if(goTextUsername)
			goTextUsername.GetComponentInChildren<Text>().text = Username;

		if(goButtonAddFriend)
		{
			goButtonAddFriend.GetComponentInChildren<Text>().text = Translate.Get("Add as Friend");
			goButtonAddFriend.GetComponent<Button>().onClick.AddListener(delegate {
			});
		}

		if(goButtonPrivateMessage)
		{
			goButtonPrivateMessage.GetComponentInChildren<Text>().text = Translate.Get("Send Private Message");
			goButtonPrivateMessage.GetComponent<Button>().onClick.AddListener(delegate {
			});
		}

		this.Show();
		this.Refresh();
	}


	internal void Refresh()
	{
		if(goGridLayout)
		{
			UtilsUnity.DeleteAllChildren(goGridLayout);

			// isSelf is true only when the viewed profile is the local account's own; together
			// with the role it selects which commands GetCommandsListFor returns.
			bool isSelf = Username == (Engine.GetAccount().playername);
			Debug.Log("DebugStep5 ");
			Debug.Log(isSelf);
			Debug.Log(Username);
			Debug.Log(Engine.GetAccount().playername );
	


			List<ChatCommandSettings> chatCommandSettings = new List<ChatCommandSettings>();
			chatCommandSettings = ChatCommandSettings.GetCommandsListFor(Engine.GetAccount().role, true, isSelf);

			for(int i = 0; i < chatCommandSettings.Count; i++)
			{
				ChatCommandSettings command = chatCommandSettings[i];
				GameObject newButton = GameObject.Instantiate<GameObject>(RessourcesManager.Main.UIButtonAdaptableSize);
				newButton.GetComponentInChildren<Text>().text = command.GetCommandBase();
				newButton.transform.SetParent(goGridLayout.transform);
				newButton.transform.localScale = new Vector3(1,1,1);

				if(newButton)
				{
					newButton.GetComponent<Button>().onClick.AddListener(delegate {
						
						// command is declared inside the loop, so each button's delegate keeps its
						// own command; the template is filled with the viewed profile's username,
						// not the local player's.
						CanvasInterface.Instance.PrepareTemplateMessageAndFocus(command.GetDefaultTemplateWithValues(Username));
						Hide();
					});
				}
			}
		}
	}
}
