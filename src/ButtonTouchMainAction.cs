using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single on-screen main action button; the last one started becomes Instance.
/// </summary>
public class ButtonTouchMainAction : MonoBehaviour
{
    public static ButtonTouchMainAction Instance;
    public static Sprite iconUseHand;

    public Func<bool> onTouchFunction;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // Throws if the button is clicked before SetActionAndShow has assigned an action.
            onTouchFunction();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The icon parameter is accepted but not applied.
    /// </summary>
    public void SetActionAndShow(Func<bool> myMethodName, Sprite icon=null)
    {
        gameObject.SetActive(true);
        onTouchFunction = myMethodName;
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
