/*
 * Message data: a list of quest progress rows, one GdbCharacterQuest each.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class STCModuleQuests_UpdatePlayerQuestsProgress
{
    public List<GdbCharacterQuest> QuestsProgress;
}
