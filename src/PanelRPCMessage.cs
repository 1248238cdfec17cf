/*
 * Dialogue panel for NPC conversations written as TextMeshPro rich text. Quest lists and step
 * options are emitted as link tags whose ids start with one of the three LINK_ID prefixes.
 * OnClickLink routes a clicked id by prefix and either opens a quest, moves to a step after
 * telling the server, or reports the quest finished. currentQuest and currentNpcName carry the
 * conversation between these calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;

public class PanelRPCMessage : PanelBase
{
	public static PanelRPCMessage Instance;
	public GameObject goTextRPC;
	/// <summary>
	/// Each prefix is followed directly by its value, a quest key or a step id; none is a prefix of
	/// another, so OnClickLink matches at most one.
	/// </summary>
	public static string LINK_ID_OPEN_QUEST = "OpenQuest__";
	public static string LINK_ID_OPEN_NEXT_STEP_QUEST = "consequence_next_step_id__";
	public static string LINK_ID_FINISH_QUEST = "FinishQuest__";

	public RaQuests currentQuest;
	public string currentNpcName;


	// Use this for initialization
	void Start () 
	{
		goTextRPC.GetComponent<TextMeshProUGUI>().text = "";
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void Awake()
	{
		Instance = this;
		this.Hide();
		base.Awake();
	}


	public void ShowDiscussion(string text)
	{
		this.Show();
		goTextRPC.GetComponent<TextMeshProUGUI>().text = text != null ? text : "";
	}

	public void ShowQuestDiscussion(RaQuests quest, string npcName, int stepId = 1)
	{
		this.Show();
		currentQuest = quest;
		currentNpcName = npcName;

		JToken step = QuestsManager.GetQuestStep(currentQuest, stepId);
	
		//Si npc_name du step correspond au npcName récupéré par le click souris alors on dit OK
		//Sinon on renvoi le step correspondant dans objective_step_id
		if (step["npc_name"].ToString() != npcName && step["objective_step_id"] != null ){
			// Worked case: step 2 has npc_name "A" but was opened on NPC "B" and has
			// objective_step_id 5, so step 5 is shown instead.
			int objectiveStepId = int.Parse(step["objective_step_id"].ToString());
			step = QuestsManager.GetQuestStep(currentQuest, objectiveStepId);
		}

		string npcTargetName = "";
		string message = formatMessage((string)step["message"], currentNpcName, npcTargetName);
		goTextRPC.GetComponent<TextMeshProUGUI>().text = message + "\n\n";


		// An option becomes a link only if its consequence has next_step_id, checked first, or
		// finish_quest; options with neither are not shown. With next_step_id 3 the link id is
		// consequence_next_step_id__3.
		if (step["options"] != null)
		{
			foreach (var option in step["options"])
			{
				Debug.Log("DebugStep10 ");
				Debug.Log(Log.print_r(option));

				if(option["consequence"]["next_step_id"] != null){

					goTextRPC.GetComponent<TextMeshProUGUI>().text += 
					$"\n<b> >> <color=#65FE98><link=\"{LINK_ID_OPEN_NEXT_STEP_QUEST}{option["consequence"]["next_step_id"]}\">{option["message"]}</link></color></b>";

				} else if(option["consequence"]["finish_quest"] != null){

					goTextRPC.GetComponent<TextMeshProUGUI>().text += 
					$"\n<b> >> <color=#65FE98><link=\"{LINK_ID_FINISH_QUEST}{quest.quest_global_key}\">{option["message"]}</link></color></b>";
				}
			}

		}

	

	}

	public string formatMessage(string message, string npcName, string npc_target_name)
	{
		// Placeholders are replaced in order: %playername% with the bold account name, then
		// %npc_target_name% with the bold target name.
		return message.Replace("%playername%", "<b>" + Engine.GetAccount().playername + "</b>").Replace("%npc_target_name%", "<b>" + npc_target_name + "</b>");
	}


	public void OnClickLink(int linkIndex, string linkId)
	{
		Debug.Log("DebugStep11 OnClickLink");
		Debug.Log(linkIndex);
		Debug.Log(linkId);

	
		if(linkId.StartsWith(LINK_ID_OPEN_QUEST))
		{

			// The quest key follows the prefix; the returned state gives the quest and the step
			// the player has reached, which is then displayed.
			QuestState questState = QuestsManager.GetQuestState(linkId.Replace(LINK_ID_OPEN_QUEST, ""),currentNpcName);

			ShowQuestDiscussion(questState.quest, currentNpcName, questState.playerQuestStepId);

		}

		if(linkId.StartsWith(LINK_ID_OPEN_NEXT_STEP_QUEST))
		{

			// The step id is parsed from the link; the server is sent the new step and the step is
			// displayed right away, without waiting for a reply.
			int nextStepId = int.Parse(linkId.Replace(LINK_ID_OPEN_NEXT_STEP_QUEST, ""));

			//Maj du joueur pour le quest en cours, et attente de réception
			Engine.Main.SendClass(new CTSModuleQuests_UpdatePlayerQuestProgress()
			{
			
				questGlobalKey = currentQuest.quest_global_key,
				questStepId = nextStepId,
				questUuid = currentQuest.uuid
			});

		
			ShowQuestDiscussion(currentQuest, currentNpcName, nextStepId);

		}

		// The finished message goes out for currentQuest with step 9999, whether or not the key
		// lookup below finds a quest.
		if(linkId.StartsWith(LINK_ID_FINISH_QUEST))
		{
			RaQuests quest = QuestsManager.GetQuestByKey(linkId.Replace(LINK_ID_FINISH_QUEST, ""));
			if(quest != null)
			{
				JToken questSettings = QuestsManager.GetQuestSettings(quest);
				if(questSettings != null)
				{
					JToken rewards = questSettings["rewards"];


					int levelXpGain = int.Parse(rewards["level_xp_gain"].ToString());
					int xpPercentage = int.Parse(rewards["xp_percentage"].ToString());

					foreach (var reward in rewards["items"])
					{
						string itemKeyId = reward["item_key_id"].ToString();
						int itemQuantity = int.Parse(reward["quantity"].ToString());
					}

				}

			}

			//Remove that quest
			Engine.Main.SendClass(new CTSModuleQuests_UpdatePlayerQuestFinished()
			{
					
					questGlobalKey = currentQuest.quest_global_key,
					questUuid = currentQuest.uuid,
					questStepId = 9999
			});

			
		}

	}



	internal void ShowCurrentQuestsListNPC(string npcName)
	{
		this.Show();
		currentNpcName = npcName;
		List<RaQuests> currentClientQuestByNpc = QuestsManager.GetNPCDiscussionCurrentQuestList(npcName);

		// The text is reset first; with no quests only this heading remains.
		goTextRPC.GetComponent<TextMeshProUGUI>().text = $"Quests List: \n\n";

		if(currentClientQuestByNpc != null && currentClientQuestByNpc.Count > 0)
		{
			foreach (var quest in currentClientQuestByNpc)
			{
				goTextRPC.GetComponent<TextMeshProUGUI>().text += 
				$"\n<b> >> <color=#65FE98><link=\"{LINK_ID_OPEN_QUEST}{quest.quest_global_key}\">{quest.quest_global_key}</link></color></b>";
			}
		}

		}

	}
