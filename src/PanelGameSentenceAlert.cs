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

    Coroutine coroutineDisplayText;

    public void DisplayText(string text) {
        // An earlier timer is stopped, so a newer sentence gets its own ten seconds.
        if (coroutineDisplayText != null) {
            StopCoroutine(coroutineDisplayText);
        }
        coroutineDisplayText = StartCoroutine(IEDisplayText(text));
    }

    IEnumerator IEDisplayText(string text) {
        goText.GetComponentInChildren<TextMeshProUGUI>().SetText(text);
        Show();
        yield return new WaitForSeconds(10f);
        Hide();
    }
}
