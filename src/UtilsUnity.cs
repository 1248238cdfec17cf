/*
 * Static helpers for Unity objects: clearing a GameObject's children, checking the own character's
 * planar distance to a point, and converting colours to and from hex.
 */
using UnityEngine;

public static class UtilsUnity
{
    public static void DeleteAllChildren(GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            // Destroy takes effect at the end of the frame, so the children still exist until
            // then.
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Distance in x and y only, between the own character and the position.
    /// </summary>
    public static bool IsMyCharacterNearByChest(Vector3 position, float distanceMax)
    {
        if (CharacterContainer.Mine)
        {
            return Vector2.Distance(CharacterContainer.Mine.transform.position, position) <= distanceMax;
        }
        return false;
    }

    public static string ToHex(Color c)
    {
        return string.Format("#{0:X2}{1:X2}{2:X2}", Mathf.RoundToInt(c.r * 255), Mathf.RoundToInt(c.g * 255), Mathf.RoundToInt(c.b * 255));
    }

    public static Color ToColor(int hex)
    {
        // Example: 0xFF8000 gives r = 1, g = 128/255 ≈ 0.502 and b = 0, with alpha left at 1.
        return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f);
    }
}
