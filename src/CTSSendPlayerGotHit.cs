/*
 * Serializable payload pairing the int FromPetDbId with a Playername string.
 */
using System;

[Serializable]
public class CTSSendPlayerGotHit
{
    public int FromPetDbId;
    public string Playername;
}
