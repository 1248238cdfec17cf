using UnityEngine;

public class UICharacterPlayernamePrefab : MonoBehaviour
{
    public void Setup(CharacterContainer characterContainer)
    {
    }

    public void SetText(string text, bool isVip)
    {
    }

    public void SetIsWriting(bool isWriting)
    {
    }
}
