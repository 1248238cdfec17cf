/*
 * A serializable record holding only the item id of a stack.
 */
using System;

[Serializable]
public class SkInventoryStack
{
    public EnumItemId ItemId;
}
