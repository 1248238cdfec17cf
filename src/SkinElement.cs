/*
 * Colours the SpriteRenderer of its object and keeps the last colour given to SetRealColor apart
 * from temporary ones. Hex strings are turned into colours by RecolorElement.htmlColorToColor.
 */
using UnityEngine;

public class SkinElement : MonoBehaviour
{
    public int groupId;
    public float positionZ;

    /// <summary>
    /// Starts white, so RevertRealColor before any SetRealColor shows white.
    /// </summary>
    private Color realColor = Color.white;

    public void SetRealColor(Color color)
    {
        realColor = color;
        GetComponent<SpriteRenderer>().color = color;
    }

    public void SetRealColorHex(string hex)
    {
        SetRealColor(RecolorElement.htmlColorToColor(hex));
    }

    /// <summary>
    /// Shows the colour without keeping it: RevertRealColor brings the real one back.
    /// </summary>
    public void SetTempColorHex(string hex)
    {
        GetComponent<SpriteRenderer>().color = RecolorElement.htmlColorToColor(hex);
    }

    public void RevertRealColor()
    {
        GetComponent<SpriteRenderer>().color = realColor;
    }

    public Color GetCurrentSeeingColor()
    {
        // While a temporary colour is shown, this returns it rather than realColor.
        return GetComponent<SpriteRenderer>().color;
    }
}
