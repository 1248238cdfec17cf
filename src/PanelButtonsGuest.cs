/*
 * Guest button bar. Start registers it with the interface, shows it and labels both buttons. Login
 * toggles the login panel, and Register opens the site's register page.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelButtonsGuest : PanelBase
{
    public GameObject goButtonLogin;
    public GameObject goButtonRegister;
    
    void Start()
    {
        CanvasInterface.Instance.panelButtonsGuest = this;

        Show();
        // A failed lookup of the Login label is swallowed, so the Register label below still gets
        // set.
        try { 
            goButtonLogin.GetComponentInChildren<Text>().text = Translate.Get("Login");
        } catch {

        }
        goButtonRegister.GetComponentInChildren<Text>().text = Translate.Get("Register");

        goButtonLogin.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("Test");
            CanvasInterface.Instance.panelLogin.Toggle();
        });
        goButtonRegister.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL(CommonSettings.REAL_WEBSITE_BASE_URL + "/register");
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
