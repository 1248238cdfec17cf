using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts of the language file Engine picks, read from StreamingAssets. A key the file lacks
/// throws, so Translate records it.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;

    void Awake()
    {
        instance = this;
    }

    public void LoadLocalizedText(string fileName)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        localizedText = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath));
        Debug.Log("Localized texts loaded from " + fileName + ": " + localizedText.Count + " entries");
        isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        // Until a file is loaded the loading texts are shown as written.
        if (localizedText == null)
        {
            return key;
        }

        return localizedText[key];
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}
