using UnityEngine;

public class UICharacterSmileyPrefab : MonoBehaviour
{
    public void Setup(CharacterContainer characterContainer, int indexSmiley)
    {
        // The smiley follows the character, over its head, and goes away after a few seconds.
        this.transform.SetParent(characterContainer.transform);
        this.transform.localPosition = new Vector3(0, 1.5f, 0);
        GetComponent<SpriteRenderer>().sprite = RessourcesManager.Main.spritesEmojis[indexSmiley];

        Destroy(this.gameObject, 3f);
    }
}
