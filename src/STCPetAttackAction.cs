/*
 * Message data: the attacking pet's database id, which PetContainer.ThrowBallAnim copies into the
 * ball.
 */
using System;

[Serializable]
public class STCPetAttackAction
{
    public int PetDbId;
}
