/*
 * Message data: the id of the pet that was hit, its life left, the damage and the player it now
 * targets.
 */
using System;

[Serializable]
public class STCSendPetGotHit
{
    public int DbID;
    public float HPLeft;
    public float HPDamage;
    public string CurrentPlayernamePetTarget;
}
