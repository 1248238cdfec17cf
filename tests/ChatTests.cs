// Jobs J6-J10: room chat, private and other channels, everyone's commands, staff commands by role,
// the profile. The game runs from the example's scenes; "other" is a raw client in the same room.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Tests the chat by typing lines into the running client. A raw OtherPlayer in the same room
/// checks which frames actually leave the client.
/// </summary>
public class ChatTests
{
    [Fact]
    public void J6_ATypedLineComesBackWithABubbleAndNothingIsSentWhenEmptyOrTired()
    {
        StartAsGuest();
        using var other = Join();
        var me = Engine.GetMyPlayername();
        float energy = Engine.GetAccount().Energy;

        Type("hello <b>all</b>");
        // The markup tags are stripped before sending: "hello <b>all</b>" arrives as "hello all".
        Got<STCSendRoomMessage>(other, m => m.Username == me && m.Message == "hello all");
        // The typed line shows my writing mark to the other until it is sent.
        Got<STCWritingRoomMessage>(other, m => m.From == me && m.IsWriting);
        Got<STCWritingRoomMessage>(other, m => m.From == me && !m.IsWriting);
        Until(() => Chat().Contains(me + ": hello all"), "the line in the chat log");
        // A sent line costs exactly AMOUNT_ENERGY_SEND_MESSAGE energy.
        Assert.Equal(energy - CommonSettings.AMOUNT_ENERGY_SEND_MESSAGE, Engine.GetAccount().Energy);
        Until(() => CharacterContainer.Mine.currentBubble, "the bubble");
        var bubble = CharacterContainer.Mine.currentBubble;
        Assert.Equal("hello all", Text(bubble));
        Assert.True(bubble.transform.position.y > CharacterContainer.Mine.transform.position.y);

        // Another's line: their bubble and the face its words give; their writing mark.
        other.Send(new CTSWritingRoomMessage { IsWriting = true });
        // Single picks the one nameplate showing the other's name, and throws if there are none or
        // several. Its writing mark is then followed.
        var writing = UnityEngine.Object.FindObjectsOfType<UICharacterPlayernamePrefab>()
            .Single(n => Text(n.goTextPlayername).Contains(other.Username)).goWritingText;
        Until(() => writing.activeSelf, "the other's writing mark");
        other.Send(new CTSSendRoomMessage { Message = "haha" });
        Until(() => Chat().Contains(other.Username + ": haha"), "the other's line");
        Assert.False(writing.activeSelf);
        var them = CharacterContainer.Find(other.Username);
        Until(() => them.currentBubble, "the other's bubble");
        // "haha" from the other sets the laugh face on its character.
        Assert.Same(ClothesManager.Main.laughEmotion, them.goEmotionFaceSprite.GetComponent<SpriteRenderer>().sprite);

        // "<i> </i>" is only a space once tags are stripped, so nothing is sent. With energy at 0,
        // "tired" is not sent either.
        Type("<i> </i>");
        Engine.GetAccount().Energy = 0;
        Type("tired");
        Run(1.5f);
        Assert.False(other.Receives<STCSendRoomMessage>(m => m.Username == me, 500));
        // The unsent line stays in the input field instead of being cleared.
        Assert.Equal("tired", CanvasInterface.Instance.goInputMessage.GetComponent<InputField>().text);
    }

    [Fact]
    public void J7_PrivateLinesGoBothWays()
    {
        StartAsGuest();
        using var other = Join();
        var me = Engine.GetMyPlayername();

        // "/p", a name and a text make a private line, which the sender's log shows as "To name:
        // text".
        Type("/p " + other.Username + " hi");
        Got<STCSendPrivateMessage>(other, m => m.From == me && m.Message == "hi");
        Assert.Contains("To " + other.Username + ": hi", Chat());
        // Without a recipient the line is no command and goes to the room.
        Type("/p");
        Got<STCSendRoomMessage>(other, m => m.Username == me && m.Message == "/p");

        other.Send(new CTSSendPrivateMessage { To = me, Message = "hello you" });
        Until(() => Chat().Contains("From " + other.Username + ": hello you"), "the incoming private line");
        other.Send(new CTSSendGlobalMessage { Message = "to all" });
        Until(() => Chat().Contains("[Global] " + other.Username + ": to all"), "the global line");
        Assert.False(other.Receives<STCSendRoomMessage>(null, 0));
    }

    [Fact]
    public void J8_VersionAndSleepAreCommandsNotLines()
    {
        StartAsGuest();
        using var other = Join();
        var me = Engine.GetMyPlayername();

        Type("/version");
        Until(() => Chat().Contains("Client Version: " + CommonSettings.VERSION), "the version line");
        Type("/sleep");
        Got<STCSetPosture>(other, m => m.Playername == me && m.PostureId == "sleep");
        Until(() => CharacterContainer.Mine.goZzzIcon.activeSelf, "the Zzz");
        // Neither /version nor /sleep may reach the other as a room line.
        Assert.False(other.Receives<STCSendRoomMessage>(null, 0));
    }

    [Fact]
    public void J9_AModeratorsEffectsReachTheServerAndAGuestsGoToTheRoom()
    {
        StartAs("modo", "modopw");
        using var other = Join();
        var culture = CultureInfo.CurrentCulture;
        // In fr-FR the decimal separator is a comma, so the numbers typed below check
        // culture-independent parsing. The finally restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Type("/setsize " + other.Username + " 2");
            Got<STCApplyEffect>(other, m => m.To == other.Username && m.characterEffect.EffectType == ApplyEffectType.SET_SIZE && m.characterEffect.floatValue == 2);
            // Without a name, the template command and the colour command apply to the sender.
            Type("/opacity 0.5");
            Got<STCApplyEffect>(other, m => m.To == "modo" && m.characterEffect.EffectType == ApplyEffectType.SET_OPACITY && m.characterEffect.floatValue == 0.5f);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Type("/red");
        Got<STCApplyEffect>(other, m => m.To == "modo" && m.characterEffect.stringValue == "#FF0000");
        // A staff command is not also sent as a room line.
        Type("/staff hi");
        Until(() => Chat().Contains("[Staff] modo: hi"), "the staff line");
        Type("after");
        Got<STCSendRoomMessage>(other, m => m.Message == "after");
        // No room frame the other got contains "/", so none of the commands above went out as room
        // lines.
        Assert.DoesNotContain(other.Frames, f => f.StartsWith("STCSendRoomMessage") && f.Contains("/"));

        // Starting again as a guest: the same "/red" is sent as plain room text and produces no
        // effect.
        StartAsGuest();
        using var other2 = Join();
        Type("/red");
        Got<STCSendRoomMessage>(other2, m => m.Message == "/red");
        Assert.False(other2.Receives<STCApplyEffect>(null, 0));
    }

    [Fact]
    public void J9_AnAnimatorKicksAndAnAdminGetsTheSkinConfig()
    {
        StartAs("anim", "animpw");
        // The using block disposes this client before the admin session starts.
        using (var other = Join())
        {
            Type("/kick " + other.Username + " bye");
            Got<STCKickCommand>(other, m => m.From == "anim" && m.Message == "bye");
        }

        StartAs("admin", "adminpw");
        using var other2 = Join();
        Type("/getskinconfig");
        Until(() => Logged("Skin Settings JSON below:"), "the skin config in the log");
        // A second of play gives a stray room frame time to arrive before checking that none came.
        Run(1);
        Assert.False(other2.Receives<STCSendRoomMessage>(null, 0));
    }

    [Fact]
    public void J10_ClickingAnotherPlayerOrTheNearestButtonOpensTheProfile()
    {
        StartAs("modo", "modopw");
        // x 1 puts the other close enough for the nearest-player button to show its name.
        using var other = Join(1);
        var profile = CanvasInterface.Instance.panelCharacterProfil;
        var nearest = ButtonTouchNearestPlayer.Instance;

        Until(() => nearest.gameObject.activeSelf && Text(nearest.gameObject) == other.Username, "the nearest player button");
        Host.Click(nearest.gameObject);
        Assert.True(Shown(profile));
        var buttons = profile.goGridLayout.GetComponentsInChildren<Button>().Select(b => Text(b.gameObject)).ToArray();
        // The moderator's profile lists six effect commands. Button 2 ("/setsize") closes the
        // profile and leaves "/setsize name 0.5" in the input field.
        Assert.Equal(new[] { "/setcolor", "/color", "/setsize", "/size", "/setopacity", "/opacity" }, buttons);
        Host.Click(profile.goGridLayout.GetComponentsInChildren<Button>()[2].gameObject);
        Assert.False(Shown(profile));
        Assert.Equal("/setsize " + other.Username + " 0.5", CanvasInterface.Instance.goInputMessage.GetComponent<InputField>().text);

        // A click in the world on the other character.
        var them = CharacterContainer.Find(other.Username);
        Host.SetMousePosition(Camera.main.WorldToScreenPoint(them.transform.position));
        // Button 0 is pressed for one frame and released on the next, at the other's screen
        // position, which makes a world click.
        Host.SetMouseButton(0, true);
        Host.Frame();
        Host.SetMouseButton(0, false);
        Host.Frame();
        Assert.True(Shown(profile));
        Assert.Equal(other.Username, Text(profile.goTextUsername));

        // Out of reach, the button goes.
        other.Send(new CTSUpdatePosition { Username = other.Username, X = 3, Y = them.transform.position.y, Ground = true });
        Until(() => !nearest.gameObject.activeSelf, "the button hidden");
    }

    static void StartAs(string username, string password)
    {
        // Every role starts as a guest and logs in from there.
        StartAsGuest();
        LoginAs(username, password);
    }

    /// <summary>Another player joining the own room at x; waits for their character.</summary>
    static OtherPlayer Join(float x = 2)
    {
        var other = OtherPlayer.Connect();
        // The other joins the own room at the own character's height, and the helper waits until
        // its character exists before tests send anything.
        other.JoinRoom(Engine.GetAccount().roomName, x, CharacterContainer.Mine.transform.position.y);
        Until(() => CharacterContainer.Find(other.Username), "the other's character");
        return other;
    }

    /// <summary>Runs the game until the other player got that frame.</summary>
    static void Got<T>(OtherPlayer other, Func<T, bool> match)
    {
        // Each check passes a timeout of 0, and Until repeats the check while the game keeps
        // running.
        Until(() => other.Receives(match, 0), "the other gets " + typeof(T).Name);
    }
}
