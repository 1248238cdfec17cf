/*
 * Login payload: the account, inventory in two forms, quest progress and the settings of the next
 * event.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class STCSendLoginInfo
{
    public STCSendLoginInfo_User User;
    public SkInventoryStack[] Inventory;
    public List<GdbCharacterInventoryItem> ItemsInventory;
    public List<GdbCharacterQuest> QuestsProgress;
    public RaNextGameEventSettings NextGameEventSettings;
}
