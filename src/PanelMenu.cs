/*
 * Menu panel that is hidden on start and toggled by its opener button. Its buttons open the
 * website and hide the menu, reload the "#Reload" scene to log out, quit the application, or
 * switch full screen. The logout, quit and full-screen buttons are optional; the website button
 * and the opener are not checked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelMenu : PanelBase
{
    public GameObject goButtonWebsite;
    public GameObject goButtonLogout;
    public GameObject goExternalButtonOpener;
    public GameObject goButtonQuit;
    public GameObject goButtonFullScreen;

    // Use this for initialization
    void Start()
    {
        Hide();
        goButtonWebsite.GetComponentInChildren<Text>().text = Translate.Get("Website");
        goButtonWebsite.GetComponent<Button>().onClick.AddListener(() => {
            Application.OpenURL(CommonSettings.REAL_WEBSITE_BASE_URL + "/");
            Hide();
        });

        if (goButtonLogout)
        {
            goButtonLogout.GetComponentInChildren<Text>().text = Translate.Get("Logout");
            goButtonLogout.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Logging out is only a scene reload; nothing else is cleared here.
                SceneManager.LoadScene("#Reload");
            });
        }

        if (goButtonQuit)
        {
            goButtonQuit.GetComponentInChildren<Text>().text = Translate.Get("Quit");
            goButtonQuit.GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.Quit();
            });
        }

        if (goButtonFullScreen)
        {
            goButtonFullScreen.GetComponentInChildren<Text>().text = Translate.Get("FullScreen On/Off");
            goButtonFullScreen.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Any mode other than FullScreenWindow, including exclusive full screen or a
                // maximized window, switches to FullScreenWindow. Only FullScreenWindow switches
                // back to Windowed.
                if (Screen.fullScreenMode != FullScreenMode.FullScreenWindow)
                {
                    Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                } else {
                    Screen.fullScreenMode = FullScreenMode.Windowed;
                }
            });
        }

        // Toggle shows or hides the panel based on whether the CanvasGroup alpha is 0.
        goExternalButtonOpener.GetComponentInChildren<Button>().onClick.AddListener(() => {
            Toggle();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
