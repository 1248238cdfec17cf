/*
 * Serializable payload holding questGlobalKey, questUuid and the integer questStepId.
 */
using System;

[Serializable]
public class CTSModuleQuests_UpdatePlayerQuestFinished
{
    public string questGlobalKey;
    public string questUuid;
    public int questStepId;
}
