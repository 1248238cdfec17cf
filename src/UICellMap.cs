using UnityEngine;

public class UICellMap : MonoBehaviour
{
    public void Setup(string worldName, int x, int y, bool exists, int counter, bool isPlayerMap)
    {
    }
}
