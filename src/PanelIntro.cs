/*
 * Intro panel that shows on start and labels its fields. Accept sends a registration message and
 * then hides the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelIntro : PanelBase
{
    public GameObject goTextIntro;
    public GameObject goTitleWelcome;
    public GameObject goPlaceHolderUsername;
    public GameObject goInputUsername;

    public GameObject goTextUsername;
    public GameObject goBtnAccept;

    void Start()
    {
        Show();
        goTextIntro.GetComponent<Text>().text = Translate.Get("MESSAGE_INTRO");
        goTitleWelcome.GetComponent<Text>().text = Translate.Get("Welcome");
        goPlaceHolderUsername.GetComponent<Text>().text = Translate.Get("Username");

        goTextUsername.GetComponent<Text>().text = Translate.Get("Username");
        goBtnAccept.GetComponentInChildren<Text>().text = Translate.Get("Accept");

        goBtnAccept.GetComponent<Button>().onClick.AddListener(() => {

            // The username sent is the typed name joined to the socket id, so "player" with socket
            // 42 becomes "player_42". Gender is fixed at 1, and mail and password are empty.
            Engine.Main.SendClass(new CTSRegister()
            {
                Username = goInputUsername.GetComponent<InputField>().text + "_" + Engine.Main.GetSocketUID().ToString(),
                Gender = 1,
                Mail = "",
                Password = ""
            });

            Hide();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
