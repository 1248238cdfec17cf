using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the world map: the tile's coordinates and players counter, greyed when the tile
/// doesn't exist, with the indicator shown on the player's own tile.
/// </summary>
public class UICellMap : MonoBehaviour
{
    public GameObject goTextCoordinates;
    public GameObject goTextCounter;
    public GameObject goPlayerMapIndicator;
    public Color colorExists = Color.white;
    public Color colorNotExists = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    public void Setup(string worldName, int x, int y, bool exists, int counter, bool isPlayerMap)
    {
        goTextCoordinates.GetComponent<Text>().text = "[" + x + ", " + y + "]";
        goTextCounter.GetComponent<Text>().text = counter.ToString();
        goTextCounter.SetActive(exists);
        GetComponent<Image>().color = exists ? colorExists : colorNotExists;
        goPlayerMapIndicator.SetActive(isPlayerMap);
    }
}
