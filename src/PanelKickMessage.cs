/*
 * Kick screen. On Start it shows the default disconnect text and wires the optional Reload button
 * to load the "#Reload" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelKickMessage : MonoBehaviour
{
    public static PanelKickMessage Instance;
    public GameObject goKickMessage;
    public GameObject goReloadGameButton;

    void Start()
    {
        SetMessage();
        if (goReloadGameButton)
        {

            goReloadGameButton.GetComponentInChildren<Text>().text = Translate.Get("Reload");
            goReloadGameButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                SceneManager.LoadScene("#Reload");
            });
        }
        // Instance is set after the default message, so a SetMessage call through Instance
        // replaces that message.
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetMessage(string text = null)
    {
        // A null or empty text falls back to the default message. Any other text is translated
        // before it is shown.
        if (text != null && text != "")
        {
            goKickMessage.GetComponentInChildren<Text>().text = Translate.Get(text);
        }
        else
        {
            goKickMessage.GetComponentInChildren<Text>().text = Translate.Get("Server disconnected you!");

        }

    }
}
