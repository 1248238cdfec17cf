/*
 * Keeps the static quest list and answers which quests the player can take, has finished, or can
 * discuss with a given NPC. It combines that list with the account's progress records from
 * Engine.GetAccount(). SetQuests must run before any query, since every query reads the static
 * array. A quest is available when its required previous quest is finished and the player meets
 * its minimum level. NPC matching parses each quest's settings JSON and reads step_id and npc_name
 * from its "discussion" array. Results are filtered lists or QuestState objects, whose step
 * defaults to 1 when no progress exists.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static RaQuests;

public class QuestsManager {


    /// <summary>
    /// Every query reads this array, so it must be assigned through SetQuests first.
    /// </summary>
    public static RaQuests[] quests;

    /// <summary>
    /// After logging, stores the given array reference as the shared quest list.
    /// </summary>
    internal static void SetQuests(RaQuests[] questsToSet) {
        Debug.Log("DebugStep7 SetQuests");
        Debug.Log(questsToSet);
        Debug.Log(questsToSet.Length);
        Debug.Log(Log.print_r(questsToSet));
        quests = questsToSet;
    }

    /// <summary>
    /// Progress records hold global keys rather than uuids. The uuid is therefore matched through a
    /// quest with that uuid whose quest_global_key equals a finished record's key.
    /// </summary>
    public static bool HasPlayerDoneQuestUuid(string questUuid) {
        return Engine.GetAccount().GetQuestsProgress().Any(questProgress => questProgress.status == GdbCharacterQuest.STATUS_FINISHED && quests.Any(quest => quest.uuid == questUuid && quest.quest_global_key == questProgress.quest_global_key));
    }

    /// <summary>
    /// Builds one progress entry per available quest not finished yet, with the player's step as
    /// counter (0 when new) and status, and French text only when the language is "fr".
    /// </summary>
    public static List<DataItemQuestsProgress> GetOnlyNewAvailableOrPendingQuests() {
        List<DataItemQuestsProgress> questsPlayer = new List<DataItemQuestsProgress>();

        // Prerequisite and level filtering runs first, then quests already finished are removed.
        foreach (var quest in FilterOutQuestsNotDone(FilterOutQuestsWithRequiredLevelOrPreviousQuestDone(quests.ToList()))) {
            // A quest with no progress record yet gets counter 0 and status 0.
            GdbCharacterQuest questProgress = GetQuestCurrentStep(quest.quest_global_key);
            questsPlayer.Add(new DataItemQuestsProgress
            {
                objectiveText = Engine.Main.GetLanguageString() == "fr" ? quest.objective_fr: quest.objective_en,
                objectiveCurrentCounter = questProgress != null ? questProgress.quest_step_id : 0,
                status = questProgress != null ? questProgress.status : 0
            });
        }
        return questsPlayer;
    }

    /// <summary>
    /// Availability rule: either no prerequisite is set or it is finished, and then the player's
    /// level must be at least the minimum when one is given. A quest requiring level 5 is skipped
    /// for a level 4 player.
    /// </summary>
    public static List<RaQuests> GetAllAvailableNPCQuests() {
        Debug.Log("DebugStep6 GetAllAvailableRPCQuests");
        Debug.Log(Log.print_r(quests));
        List<RaQuests> questsAvailable = new List<RaQuests>();
        
        foreach (var quest in quests) {
            // This is evaluated even when no prerequisite is set. In that case the empty check
            // comes first in the condition, so the result does not matter.
            bool playerHasFinishedPreviousQuest = HasPlayerDoneQuestUuid(quest.quest_uuid_required);
     
            if ((quest.quest_uuid_required == null || quest.quest_uuid_required == "") || playerHasFinishedPreviousQuest) {
                
                // A null minimum means the quest has no level requirement.
                if (quest.min_player_level_required != null) {
                    if (Engine.GetAccount().Level < quest.min_player_level_required) { 
                        continue;
                    }
                }
                questsAvailable.Add(quest);
            }
        }
        Debug.Log("DebugStep666 GetAllAvailableRPCQuests questsAvailable");
        Debug.Log(Log.print_r(questsAvailable));
        return questsAvailable;
    }

    public static JObject GetQuestSettings(RaQuests quest) {
        return JObject.Parse(quest.settings);
    }

    public static GdbCharacterQuest GetQuestCurrentStep(string questGlobalKey) {
        return Engine.GetAccount().GetQuestsProgress().Find(qProgress => qProgress.quest_global_key == questGlobalKey);
    }

    /// <summary>
    /// Keeps available quests whose discussion step with the given step_id names this NPC. Every
    /// quest checked must have a step with that id, or the lookup reads from a null step.
    /// </summary>
    public static List<RaQuests> GetQuestsAvailableOnNPC(RoomNameInfoData roomInfo, string nameRPC, int currentQuestStepIdPlayer = 1) {

        List<RaQuests> questsAvailable = GetAllAvailableNPCQuests();
        Debug.Log("DebugStep5 allQuestsAvailable");
        Debug.Log(Log.print_r(questsAvailable));

        return questsAvailable.Where(quest => {
            if (GetQuestSettings(quest)["discussion"].FirstOrDefault(step => (int)step["step_id"] == currentQuestStepIdPlayer)["npc_name"].Value<string>() == nameRPC) {
                return true;
            }
            return false;
        }).ToList();

    }

    /// <summary>
    /// Always checks step 1, whatever the player's progress is. Returns the first quest whose
    /// opening step is voiced by the named NPC, or null when none is.
    /// </summary>
    public static RaQuests GetCurrentQuestRPC(string username){

        List<RaQuests> quests = GetQuestsAvailableOnNPC(new RoomNameInfoData(Engine.GetAccount().roomName), username, 1);

        if (quests.Count > 0) {
            return quests[0];
        }
        return null;
    }

    /// <summary>
    /// Builds a state for that quest. The step comes from the progress record with the same global
    /// key, and is 1 when the list or the record is missing.
    /// </summary>
    public static QuestState GetCurrentQuestStepInfoOnNPC(string username) {

        var quest = GetCurrentQuestRPC(username);

        if (quest == null) {
            return null;
        }

        List<GdbCharacterQuest> questsProgress = Engine.GetAccount().GetQuestsProgress();

        if (questsProgress == null) {
            return new QuestState { 
                globalQuestKey = quest.quest_global_key, 
                playerQuestStepId = 1,
                quest = quest
            };
        }

        var questProgress = questsProgress.Find(questProg => questProg.quest_global_key == quest.quest_global_key);

        var currentStepId = questProgress != null ? questProgress.quest_step_id : 1;
        var currentStepJarray = GetQuestStep(quest, currentStepId);

        return new QuestState {
            globalQuestKey = quest.quest_global_key,
            playerQuestStepId = currentStepId,
            quest = quest
        };
    }

    /// <summary>
    /// The settings JSON is parsed again on every call. The result is null when no discussion entry
    /// has the requested step_id.
    /// </summary>
    public static JToken GetQuestStep(RaQuests quest, int stepId) {
        JArray discussion = (JArray)GetQuestSettings(quest)["discussion"];

        return discussion.FirstOrDefault(s => (int)s["step_id"] == stepId);
    }

    /// <summary>
    /// Remove quest where this NPC is not only in the admin settings. Quest note done are guaranteed to have the NPC needed
    /// </summary>
    /// <param name="questsToFilter"></param>
    /// <param name="npcName"></param>
    /// <returns></returns>
    public static List<RaQuests> FilterOutQuestsHavingThisNPCAtAnyStep(List<RaQuests> questsToFilter, string npcName) {
        // Keeps, rather than removes, each quest where at least one discussion step has npc_name
        // equal to npcName.
        return questsToFilter.Where(quest => {
            return GetQuestSettings(quest)["discussion"].Any(stepHavingNPC => {
                return stepHavingNPC["npc_name"].ToString() == npcName;
            });
        }).ToList();
    }

    /// <summary>
    /// Applies the same prerequisite and level rule as GetAllAvailableNPCQuests, returning a new
    /// list.
    /// </summary>
    public static List<RaQuests> FilterOutQuestsWithRequiredLevelOrPreviousQuestDone(List<RaQuests> questsToFilter) {
        List<RaQuests> availableQuests = new List<RaQuests>();

        foreach (var quest in questsToFilter) {
            bool playerHasFinishedPreviousQuest = HasPlayerDoneQuestUuid(quest.quest_uuid_required);

            if ((quest.quest_uuid_required == null || quest.quest_uuid_required == "") || playerHasFinishedPreviousQuest) {

                if (quest.min_player_level_required != null) {
                    if (Engine.GetAccount().Level < quest.min_player_level_required) { 
                        continue;
                    }
                }
                availableQuests.Add(quest);
            }
        }
        return availableQuests;
    }

    /// <summary>
    /// Åpply the player db progress
    /// </summary>
    /// <param name="questsToFilter"></param>
    /// <returns></returns>
    public static List<RaQuests> FilterOutQuestsNotDone(List<RaQuests> questsToFilter) {

        // The list is used without a null check, so the account must supply one here.
        List<GdbCharacterQuest> questsProgress = Engine.GetAccount().GetQuestsProgress();
        List<RaQuests> questsNotDone = new List<RaQuests>();

        foreach (var questConfig in questsToFilter) {
            // Only a record with the same key and finished status excludes a quest; in-progress
            // quests stay.
            bool questAlradyDone = questsProgress.Any(questProgress => questProgress.quest_global_key == questConfig.quest_global_key && questProgress.status == GdbCharacterQuest.STATUS_FINISHED);
            
            if (questAlradyDone == false) { 
                questsNotDone.Add(questConfig);
            }
        }
        return questsNotDone;
    }

    /// <summary>
    /// Filter order: prerequisites and level first, then quests involving this NPC at any step, and
    /// finally finished quests are removed.
    /// </summary>
    public static List<RaQuests> GetNPCDiscussionCurrentQuestList(string npcName) {
        return FilterOutQuestsNotDone(
                FilterOutQuestsHavingThisNPCAtAnyStep(
                    FilterOutQuestsWithRequiredLevelOrPreviousQuestDone(quests.ToList()),
                    npcName));
    }

    /// <summary>
    /// First throws when nothing matches, so callers must pass a key that exists in the quest list.
    /// </summary>
    internal static RaQuests GetQuestByKey(string stringQuestKey) {
        return quests.First(quest => quest.quest_global_key == stringQuestKey);
    }
    /// <summary>
    /// Also uses First, so a progress record for the key must already exist.
    /// </summary>
    internal static GdbCharacterQuest GetQuestProgressByKey(string stringQuestKey) {
        return Engine.GetAccount().GetQuestsProgress().First(questProgress => questProgress.quest_global_key == stringQuestKey);
    }
    /// <summary>
    /// The step comes from the player's progress and defaults to 1. The quest must exist for the
    /// key.
    /// </summary>
    internal static QuestState GetQuestState(string stringQuestKey, string currentNpcName) {
        return new QuestState { 
            globalQuestKey = stringQuestKey,
            playerQuestStepId = GetQuestPlayerProgressStepId(stringQuestKey),
            quest = GetQuestByKey(stringQuestKey)
        };
    }

    public static int GetQuestPlayerProgressStepId(string stringQuestKey) {
        // No progress record yields step 1 through the null-conditional and coalescing operators.
        return GetQuestCurrentStep(stringQuestKey)?.quest_step_id ?? 1;
    }
}
