/*
 * Message data: the name of the player who was hit, and the damage.
 */
using System;

[Serializable]
public class STCSendPlayerGotHit
{
    public string HittenPlayername;
    public float HPDamage;
}
