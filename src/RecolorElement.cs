using UnityEngine;

public class RecolorElement : MonoBehaviour
{
    public static Color htmlColorToColor(string html)
    {
        return default(Color);
    }

    public static string colorToHtmlCode(Color color)
    {
        return null;
    }

    public void SetRealColor(string html)
    {
    }
}
