using System;
using UnityEngine;

/// <summary>
/// Which clothes a character wears, by cloth id, and its skin colour.
/// </summary>
[Serializable]
public class SkSkinConfig
{
    public int hatId;
    public int haircupId;
    public int glassesId;
    public int capeId;
    public int tshirtId;
    public int leftGloveId;
    public int rightGloveId;
    public int pantId;
    public int leftShoeId;
    public int rightShoeId;
    public int tattooId;
    public string skinColor;

    public static SkSkinConfig Parse(string s)
    {
        return JsonUtility.FromJson<SkSkinConfig>(s);
    }
}
