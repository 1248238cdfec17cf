using UnityEngine;

public class ClothCharacterElement : MonoBehaviour
{
    public EnumClothType clothType;

    /// <summary>
    /// A negative id shows nothing in that slot.
    /// </summary>
    public void setClothId(int id)
    {
        if (id < 0)
        {
            GetComponent<SpriteRenderer>().sprite = null;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = ClothesManager.Main.getClothSpriteById(clothType, id);
        }
    }
}
