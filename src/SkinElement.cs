using UnityEngine;

public class SkinElement : MonoBehaviour
{
    public int groupId;
    public float positionZ;

    public void SetRealColor(Color color)
    {
    }

    public void SetRealColorHex(string hex)
    {
    }

    public void SetTempColorHex(string hex)
    {
    }

    public void RevertRealColor()
    {
    }

    public Color GetCurrentSeeingColor()
    {
        return default(Color);
    }
}
