/*
 * Pairs a quest definition with its global key and the step id the player has reached.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class QuestState
{


    public RaQuests quest;
    public string globalQuestKey;
    public int playerQuestStepId;
}
