/*
 * Converts HTML color strings to Unity colors and back, and tints the attached SpriteRenderer from
 * such a string.
 */
using UnityEngine;

public class RecolorElement : MonoBehaviour
{
    public static Color htmlColorToColor(string html)
    {
        Color color;
        ColorUtility.TryParseHtmlString(html, out color);
        return color;
    }

    public static string colorToHtmlCode(Color color)
    {
        // ToHtmlStringRGB drops alpha, so pure red gives "#FF0000".
        return "#" + ColorUtility.ToHtmlStringRGB(color);
    }

    public void SetRealColor(string html)
    {
        GetComponent<SpriteRenderer>().color = htmlColorToColor(html);
    }
}
