// Job J22: quests at the quest giver "Professeur" (Map_0_0, x -4): talk, steps and options, finish and
// reward, the quests panel, quests needing an earlier one, the marker over the quest giver.
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

public class QuestTests
{
    /// <summary>
    /// Global key of the Professeur's quest. It is joined to the link constants to build the open
    /// and finish link ids, and it finds the quest's row in the server-side progress list.
    /// </summary>
    const string Key = "QUEST_PROFESSEUR_SEEDS";

    [Fact]
    public void J22_TalkFollowTheStepsAndFinishTheQuest()
    {
        StartAsAliceNearTheProfesseur();
        var professeur = CharacterContainer.Find("Professeur");
        // The server-side account record, read directly so the test can check what the server
        // stored and not only what the client shows.
        var alice = GameServer.World.accounts.First(a => a.username == "alice");
        // A fresh account sees the new-quest marker and not the pending one before any talk.
        Assert.True(professeur.goNewQuest.activeSelf);
        Assert.False(professeur.goPendingQuest.activeSelf);

        Talk();
        Assert.Contains("Quests List:", RPCText());
        // Each link id is a link constant followed by the quest key or a step id. ClickLink finds
        // the matching <link="..."> tag in the discussion text and clicks its line.
        ClickLink(PanelRPCMessage.LINK_ID_OPEN_QUEST + Key);
        Assert.StartsWith("Hello <b>alice</b>! Could you help me with my research?", RPCText());
        Assert.Contains(">Of course!</link>", RPCText());

        ClickLink(PanelRPCMessage.LINK_ID_OPEN_NEXT_STEP_QUEST + "2");
        Assert.StartsWith("I need seeds of ecaluptos", RPCText());
        // The step is checked on the server before the markers, because the pending marker is
        // expected only once a step is recorded there.
        Until(() => alice.questsProgress.Any(q => q.quest_global_key == Key && q.quest_step_id == 2), "the server records step 2");
        Until(() => professeur.goPendingQuest.activeSelf, "the pending marker");
        Assert.False(professeur.goNewQuest.activeSelf);

        var panel = PanelQuests.Instance;
        Host.Click(CanvasInterface.Instance.goButtonOpenQuests);
        Assert.True(Shown(panel));
        var row = panel.goGridLayout.GetComponentInChildren<UIItemPanelQuests>();
        Assert.Equal("Help the Professeur", Text(row.goTextObjective));
        // The progress column shows the current step id, here 2.
        Assert.Equal("2", Text(row.goTextProgress));
        Host.Click(CanvasInterface.Instance.goButtonOpenQuests);

        // ClickLink asserts that its link is in the text, so the finish link must already be
        // offered after step 3 or the test fails here.
        ClickLink(PanelRPCMessage.LINK_ID_OPEN_NEXT_STEP_QUEST + "3");
        ClickLink(PanelRPCMessage.LINK_ID_FINISH_QUEST + Key);
        // Waiting for the reward line ensures the server has handled the finish before the stored
        // status is read.
        Until(() => Chat().Contains("You just received 150 XP"), "the reward");
        Assert.Equal(GdbCharacterQuest.STATUS_FINISHED, alice.questsProgress.Single(q => q.quest_global_key == Key).status);
        // A finished quest shows neither marker.
        Assert.False(professeur.goNewQuest.activeSelf || professeur.goPendingQuest.activeSelf);

        Host.Click(CanvasInterface.Instance.goButtonOpenQuests);
        // The short run lets the panel fill its grid, which must then hold no row for the finished
        // quest.
        Run(0.1f);
        Assert.Null(panel.goGridLayout.GetComponentInChildren<UIItemPanelQuests>());
    }

    [Fact]
    public void J22_AQuestNeedingAnotherIsOfferedOnceThatOneIsFinished()
    {
        // The world hook edits the world data before the game starts. It adds a second quest whose
        // required uuid is quest-professeur-1.
        StartAsAliceNearTheProfesseur(w =>
        {
            // The JSON round trip builds a separate object, so changing next leaves w.quests[0] as
            // it was.
            var next = JObject.FromObject(w.quests[0]).ToObject<GameServer.QuestRow>();
            next.uuid = "quest-professeur-2";
            next.quest_global_key = "QUEST_PROFESSEUR_NEXT";
            next.quest_uuid_required = "quest-professeur-1";
            w.quests = w.quests.Append(next).ToArray();
        });

        Talk();
        Assert.Contains(Key, RPCText());
        // While the first quest is unfinished, only its key is listed.
        Assert.DoesNotContain("QUEST_PROFESSEUR_NEXT", RPCText());

        // The server tells the quest is finished (as after another session).
        GameServer.SendRawToAll("STCModuleQuests_UpdatePlayerQuestsProgress|||{\"QuestsProgress\":[{\"quest_global_key\":\"" + Key + "\",\"quest_step_id\":9999,\"status\":1}]}");
        // Waiting for the receive log line ensures the client has applied the progress before the
        // next talk reads the list.
        Until(() => Logged("RECV: STCModuleQuests_UpdatePlayerQuestsProgress"), "the progress from the server");

        Talk();
        Assert.Contains("QUEST_PROFESSEUR_NEXT", RPCText());
        // Key followed by a quote only matches where a link id ends with the key, so this checks
        // that the finished quest's link is gone.
        Assert.DoesNotContain(Key + "\"", RPCText());
    }

    /// <summary>
    /// The optional hook is passed on to the guest start. After the login, the test waits until the
    /// Professeur is in the scene, then holds the left arrow until the character passes x -3.6,
    /// near the quest giver at x -4. Half a second lets it settle before any talk.
    /// </summary>
    static void StartAsAliceNearTheProfesseur(System.Action<GameServer.WorldData> world = null)
    {
        StartAsGuest(world);
        LoginAs("alice", "alicepw");
        Until(() => CharacterContainer.Find("Professeur"), "alice in Map_0_0");

        Host.SetKey(KeyCode.LeftArrow, true);
        Until(() => CharacterContainer.Mine.transform.position.x < -3.6f, "alice walks to the Professeur");
        Host.SetKey(KeyCode.LeftArrow, false);
        Run(0.5f);
    }

    /// <summary>E near the quest giver: its action opens the discussion with the quest list.</summary>
    static void Talk()
    {
        // The panel is hidden first, so the wait below is met by this talk's panel and not one
        // still open from earlier.
        PanelRPCMessage.Instance.Hide();
        Host.SetKey(KeyCode.E, true);
        Until(() => Shown(PanelRPCMessage.Instance), "the discussion");
        Host.SetKey(KeyCode.E, false);
        Run(0.1f);
    }

    static string RPCText()
    {
        return PanelRPCMessage.Instance.goTextRPC.GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>Points at the line of the link with that id in the discussion text and clicks it.</summary>
    static void ClickLink(string linkId)
    {
        var text = PanelRPCMessage.Instance.goTextRPC.GetComponent<TextMeshProUGUI>();
        int at = text.text.IndexOf("<link=\"" + linkId + "\"");
        Assert.True(at >= 0, "no link " + linkId + " in: " + text.text);
        int line = text.text.Substring(0, at).Count(c => c == '\n');
        var rect = text.rectTransform.rect;
        Host.SetMousePosition(text.rectTransform.position + new Vector3((rect.xMin + rect.xMax) / 2, rect.yMax - (line + 0.5f) * text.fontSize));
        Host.Click(text.gameObject);
        Run(0.1f);
    }
}
