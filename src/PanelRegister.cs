/*
 * Labels the registration form: the three gender toggles, the username, mail and password
 * placeholders and the register button all take their text from Translate.Get when the panel
 * starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelRegister : PanelBase
{
	public GameObject goToggleGenderSecret;
	public GameObject goToggleGenderBoy;
	public GameObject goToggleGenderGirl;
	public GameObject goInputFieldUsername, goInputFieldMail, goInputFieldPassword;
	public GameObject goButtonRegister;

	// Use this for initialization
	void Start () 
	{
		// The CanvasInterface reference stays unset until this component's Start runs.
		CanvasInterface.Instance.panelRegister = this;


		goToggleGenderSecret.GetComponentInChildren<Text>().text = Translate.Get("Secret");
		goToggleGenderBoy.GetComponentInChildren<Text>().text = Translate.Get("Boy");
		goToggleGenderGirl.GetComponentInChildren<Text>().text = Translate.Get("Girl");
		// InputField.placeholder is a Graphic, so its Text component is fetched to set the hint.
		goInputFieldUsername.GetComponent<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Username");
		goInputFieldMail.GetComponent<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Mail");
		goInputFieldPassword.GetComponent<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Password");
		goButtonRegister.GetComponentInChildren<Text>().text = Translate.Get("Register");
		goButtonRegister.GetComponent<Button>().onClick.AddListener(delegate {
			
		});
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
