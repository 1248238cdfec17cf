/*
 * Alert panel built on PanelBase. Start registers the panel as the static instance and as the
 * interface's alert slot, sets default translated texts, and wires both optional buttons to Hide.
 * ShowWithMessage replaces the message and shows the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelAlert : PanelBase {

    public GameObject goButtonPrimary;
    public GameObject goButtonSecondary;
    public GameObject goAlertMessage;

    public static PanelAlert Instance;

    /// <summary>
    /// Instance is set only here, so callers that run before this Start see null. The panel stays
    /// hidden from PanelBase.Awake until it is shown.
    /// </summary>
    private void Start() {
        Instance = this;
        CanvasInterface.Instance.panelAlert = this;
        if (goAlertMessage) {
            goAlertMessage.GetComponent<Text>().text = Translate.Get("Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua.");
        }

        if (goButtonPrimary) {
            goButtonPrimary.GetComponentInChildren<Text>().text = Translate.Get("Ok");
            goButtonPrimary.GetComponent<Button>().onClick.AddListener(() =>
            {
                Hide();
            });
        }

        if (goButtonSecondary) {
            goButtonSecondary.GetComponentInChildren<Text>().text = Translate.Get("Close");
            goButtonSecondary.GetComponent<Button>().onClick.AddListener(() =>
            {
                Hide();
            });
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// The message is displayed as given, without translation, so callers translate it first, as
    /// PanelMerchant does. If goAlertMessage is unassigned, the panel still shows with its old
    /// text.
    /// </summary>
    public void ShowWithMessage(string message) {
        if (goAlertMessage) {
            goAlertMessage.GetComponent<Text>().text = message;
        }

        Show();
    }
}
