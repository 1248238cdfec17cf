/*
 * Serializable payload with the same three fields: questGlobalKey, questUuid and questStepId.
 */
using System;

[Serializable]
public class CTSModuleQuests_UpdatePlayerQuestProgress
{
    public string questGlobalKey;
    public string questUuid;
    public int questStepId;
}
