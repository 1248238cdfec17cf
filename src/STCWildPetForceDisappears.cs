/*
 * Message data: the database id of the wild pet to remove.
 */
using System;

[Serializable]
public class STCWildPetForceDisappears
{
    public int ServerDBPetId;
}
