using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uses only the hide, show and close behavior inherited from PanelBase.
/// </summary>
public class PanelKnowledges : PanelBase {

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
