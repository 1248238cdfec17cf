using System;
using UnityEngine;

public class PetContainer : MonoBehaviour
{
    public int DBId;

    public static PetContainer Find(int dbId)
    {
        return null;
    }

    public void Init(int seed, DateTime createdAt)
    {
    }

    public void SetDBId(int dbId)
    {
    }

    public void SetInitialPosition(Vector2 position)
    {
    }

    public void StartAutoMoving()
    {
    }

    public void SetXPAndAutoCalculateLifeAndLevel(int xp)
    {
    }

    public void SetCurrentLife(float hp)
    {
    }

    public void SetCurrentPlayernameTarget(string playername)
    {
    }

    public void SetOwner(CharacterContainer owner)
    {
    }

    public void DisplayDamage(float damage)
    {
    }

    public void ThrowBallAnim(STCPetAttackAction petAttackAction)
    {
    }

    public void ForceDisappears()
    {
    }
}
