using UnityEngine;

public class MagicBall : MonoBehaviour
{
    public string OwnerPlayername;
    public int OwnerPetDBId;

    public void ThrowRightSide(bool isFacingRight, Vector2 position, Vector2 direction)
    {
    }

    public void SetOwner(string playername)
    {
    }

    public bool IsPlayerOwner()
    {
        return false;
    }

    public bool IsPetOwner()
    {
        return false;
    }

    public void Disappears()
    {
    }
}
