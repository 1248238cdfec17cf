/*
 * Message data: the quest progress rows after a finished quest, with the XP total and gain.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class STCModuleQuests_UpdatePlayerQuestFinished
{
    public List<GdbCharacterQuest> QuestsProgress;
    public int xpTotal;
    public int xpAdded;
}
