using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Banner showing one sentence for ten seconds.
/// </summary>
public class PanelGameSentenceAlert : PanelBase {

    public static PanelGameSentenceAlert Instance;

    public GameObject goText;

    void Start()
    {
        Instance = this;
        Hide();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DisplayText(string text) {
        // Each call starts its own timer and earlier ones are not stopped, so an older call can
        // hide a newer sentence before its ten seconds end.
        StartCoroutine(IEDisplayText(text));
    }

    IEnumerator IEDisplayText(string text) {
        goText.GetComponentInChildren<TextMeshProUGUI>().SetText(text);
        Show();
        yield return new WaitForSeconds(10f);
        Hide();
    }
}
