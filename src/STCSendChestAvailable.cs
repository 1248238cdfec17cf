/*
 * Message data: the string id of a chest, such as "public", which InteractivePublicChest sends.
 */
using System;

[Serializable]
public class STCSendChestAvailable
{
    public string StringId;
}
