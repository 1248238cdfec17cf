using UnityEngine;

public class ClothCharacterElement : MonoBehaviour
{
    public EnumClothType clothType;

    public void setClothId(int id)
    {
    }
}
