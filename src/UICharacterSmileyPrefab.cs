using UnityEngine;

public class UICharacterSmileyPrefab : MonoBehaviour
{
    public void Setup(CharacterContainer characterContainer, int indexSmiley)
    {
    }
}
