/*
 * Places the label at its character's position plus offset in Setup, and again in every
 * LateUpdate, so it follows that frame's movement. SetText and SetIsWriting toggle the name, the
 * VIP icon and the writing mark.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name shown under a character, with the writing mark; it follows its character and goes with it.
/// </summary>
public class UICharacterPlayernamePrefab : MonoBehaviour
{
    public GameObject goTextPlayername;
    public GameObject goWritingText;
    public GameObject goVipIcon;
    public Vector3 offset = new Vector3(0, 0.8f, 0);

    CharacterContainer characterContainer;

    public void Setup(CharacterContainer characterContainer)
    {
        this.characterContainer = characterContainer;
        this.transform.position = characterContainer.transform.position + offset;
        SetIsWriting(false);
    }

    void LateUpdate()
    {
        // Unity's null check is also true for a destroyed character, so the label destroys itself
        // once its character is gone.
        if (!characterContainer)
        {
            Destroy(gameObject);
            return;
        }
        this.transform.position = characterContainer.transform.position + offset;
    }

    public void SetText(string text, bool isVip)
    {
        goTextPlayername.GetComponent<Text>().text = text;
        goVipIcon.SetActive(isVip);
    }

    public void SetIsWriting(bool isWriting)
    {
        goWritingText.SetActive(isWriting);
    }
}
