/*
 * Player list panel. When a text target is assigned, Refresh lists the username of every
 * CharacterContainer in the scene, one per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayersList : MonoBehaviour
{
    public static PanelPlayersList Instance;
    public GameObject goPlayersListContainer;
    public GameObject goPlayersListText;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    internal void Refresh()
    {

        if (goPlayersListText != null)
        {
            string allName = "";
            // The list is rebuilt from a full scene search on each call, so three characters give
            // three names, each followed by a newline.
            CharacterContainer[] list = FindObjectsOfType<CharacterContainer>();
            foreach (CharacterContainer character in list)
            {
                allName += character.GetUsername()+"\n";
            }
            goPlayersListText.GetComponent<Text>().text = allName;
        }
    }
}
