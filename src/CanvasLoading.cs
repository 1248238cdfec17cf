/*
 * Drives a loading screen canvas through a static instance. Awake sets the translated loading
 * message and the version label, Show enables the canvas and can hide the icon or replace the
 * message, and Hide disables the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLoading : MonoBehaviour
{
    public static CanvasLoading Instance;

    public GameObject goMessage;
    public GameObject goTextVersion;
    public GameObject goLoadingIcon;

    private void Awake()
    {
        Instance = this;
        goMessage.GetComponent<Text>().text = Translate.Get("Loading...");
        // The version is formatted to four decimals, so 1.5 shows as "v1.5000".
        goTextVersion.GetComponent<Text>().text = "v" + CommonSettings.VERSION.ToString("0.0000");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetText(string str)
    {
        goMessage.GetComponent<Text>().text = Translate.Get(str);
    }

    public void Show(string str = "", bool isLogoHidden = false)
    {
        GetComponent<Canvas>().enabled = true;

        if (goLoadingIcon)
        {
            goLoadingIcon.SetActive(!isLogoHidden);
        }
        
        // An empty string keeps the current message, and a new message is shown as given, without
        // the translation that SetText applies.
        if (str != "")
        {
            goMessage.GetComponent<Text>().text = str;
        }
    }

    public void Hide()
    {
        GetComponent<Canvas>().enabled = false;
    }
}
