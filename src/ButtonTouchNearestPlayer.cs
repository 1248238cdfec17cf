/*
 * A touch button that registers itself as the shared Instance on Start, routes its click to the
 * current onTouchFunction and starts hidden. SetActionAndShow makes it visible, swaps the callback
 * and writes the label into its child Text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTouchNearestPlayer : MonoBehaviour
{
    public static ButtonTouchNearestPlayer Instance;
    public static Sprite iconUseHand;

    public Func<bool> onTouchFunction;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // The callback's bool result is ignored.
            onTouchFunction();
        });
        Hide();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetActionAndShow(Func<bool> myMethodName, string text="", Sprite icon=null)
    {
        gameObject.SetActive(true);
        onTouchFunction = myMethodName;
        GetComponentInChildren<Text>().text = text;
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
