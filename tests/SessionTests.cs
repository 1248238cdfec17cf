// Jobs J25-J30 and J32: XP and levels, smileys, postures, game events, kick and menu, jail,
// atmosphere. Lines the server pushes (as its console does) go through GameServer.SendRawToAll.
using System;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

public class SessionTests
{
    /// <summary>
    /// Builds a frame as the message's type name, "|||", then its JSON, the same layout as the raw
    /// frames sent elsewhere, so tests can push typed server messages.
    /// </summary>
    static void Server(object message)
    {
        GameServer.SendRawToAll(message.GetType().Name + "|||" + JsonConvert.SerializeObject(message));
    }

    /// <summary>Waits until the game (a new Engine after a reload) has a handshake other than the one given.</summary>
    static void UntilNewHandshake(int oldSid)
    {
        // The new Engine must exist, have a nonzero socket uid that differs from the old one, and
        // know its player name. Only then is the reload's handshake complete.
        Until(() => Engine.Main && Engine.Main.GetSocketUID() != 0 && Engine.Main.GetSocketUID() != oldSid
            && Engine.GetMyPlayername() != null, "a new handshake after the reload", 30);
    }

    [Fact]
    public void J25_XPShowsAndOnlyAMemberPassingLevel1GetsTheReview()
    {
        StartAsGuest();
        var ci = CanvasInterface.Instance;
        var guest = Engine.GetMyPlayername();
        Server(new STCAddXP { XPTotal = 150, XPAdded = 50 });
        Until(() => Chat().Contains("You just received 50 XP"), "the XP line");
        // XPTotal 150 fills both experience texts, while XPAdded 50 only appears in the chat line.
        Assert.Equal("150 Exp.", Text(ci.goTextExperience));
        Assert.Equal("150", Text(ci.goTextExperienceNumber));

        Server(new STCLevelUp { Playername = guest, Level = 2, PreviousLevelXP = 100, NextLevelXP = 300 });
        Until(() => Text(ci.goTextExperienceLevel) == "Level 2", "the guest's level 2");
        Assert.Contains("Player " + guest + " just reached the level 2!", Chat());
        Assert.Equal("2", Text(ci.goTextLevelNumber));
        // The fill is the share of the level's XP span already reached: (150 - 100) / (300 - 100)
        // = 0.25, compared to 3 decimals.
        Assert.Equal(0.25f, ci.goImageExperienceProgress.GetComponent<Image>().fillAmount, 3);
        // A guest's level-up must not ask for a review.
        Assert.False(Logged("PlayInAppReview"));

        LoginAs("alice", "alicepw");
        // alice starts at level 1, so this level-up to 2 is the case that requests the review.
        Assert.Equal(1, Engine.GetAccount().Level);
        Server(new STCLevelUp { Playername = "alice", Level = 2, PreviousLevelXP = 100, NextLevelXP = 300 });
        Until(() => Logged("PlayInAppReview: review request flow displayed"), "the review request");
    }

    static string Smiley(CharacterContainer c)
    {
        // Returns null when no smiley child is present, which lets the test check that the smiley
        // has gone.
        return c.GetComponentInChildren<UICharacterSmileyPrefab>()?.GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void J26_ASmileyButtonSendsItAndAnIncomingOneShowsOverTheCharacter()
    {
        StartAsGuest();
        var me = Engine.GetMyPlayername();
        using var other = OtherPlayer.Connect();
        other.JoinRoom();
        Until(() => CharacterContainer.Find(other.Username), "the other player");

        var grid = UnityEngine.Object.FindObjectOfType<PanelSmileys>().goGridLayout;
        // The grid holds one button per emoji sprite. Clicking child 2 must send IndexSmiley 2 to
        // the other player and show sprite emoji_2 over the own character.
        Assert.Equal(RessourcesManager.Main.spritesEmojis.Count, grid.transform.childCount);
        Host.Click(grid.transform.GetChild(2).gameObject);
        Until(() => other.Receives<STCSendPlayerSmiley>(m => m.From == me && m.IndexSmiley == 2, 0), "the smiley sent");
        Until(() => Smiley(CharacterContainer.Mine) == "emoji_2", "the own smiley");

        other.Send(new CTSSendPlayerSmiley { From = other.Username, IndexSmiley = 5 });
        var remote = CharacterContainer.Find(other.Username);
        Until(() => Smiley(remote) == "emoji_5", "the other's smiley over its character");
        // Four seconds later the incoming smiley must no longer be shown.
        Run(4);
        Assert.Null(Smiley(remote));
    }

    [Fact]
    public void J27_After240sIdleTheSleepRequestGoesOutAndMovingWakes()
    {
        StartAsGuest();
        var me = CharacterContainer.Mine;
        using var other = OtherPlayer.Connect();
        other.JoinRoom();
        Host.SetKey(KeyCode.LeftArrow, true);
        Run(0.3f);
        Host.SetKey(KeyCode.LeftArrow, false);
        Host.ClockSpeed = 20;
        // Two hundred seconds stays under the 240 s idle limit, so neither the Zzz icon nor a
        // sleep posture may appear yet.
        Run(200);
        Assert.False(me.goZzzIcon.activeSelf);
        Assert.False(other.Receives<STCSetPosture>(p => p.PostureId == "sleep", 0));

        Until(() => me.goZzzIcon.activeSelf, "the Zzz after 240 s idle", 30);
        Host.ClockSpeed = 1;
        // The sleep posture reaches the other player under this character's name, and the face
        // sprite switches to the sleep emotion.
        Assert.True(other.Receives<STCSetPosture>(p => p.Playername == me.GetUsername() && p.PostureId == "sleep"));
        Assert.Equal("emotion_sleep", me.goEmotionFaceSprite.GetComponent<SpriteRenderer>().sprite.name);

        Host.SetKey(KeyCode.RightArrow, true);
        Until(() => !me.goZzzIcon.activeSelf, "awake after moving");
        Host.SetKey(KeyCode.RightArrow, false);
        // Moving sends a posture with a null id, and the face returns to its base sprite.
        Assert.True(other.Receives<STCSetPosture>(p => p.Playername == me.GetUsername() && p.PostureId == null));
        Assert.Equal("emotion_base", me.goEmotionFaceSprite.GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>
    /// The start time is "now" in UTC plus the offset, in the round-trip ISO 8601 format. A
    /// negative offset means the event began that long ago, and every event lasts 3600 s.
    /// </summary>
    static void NextEvent(double startsInSeconds)
    {
        Server(new STCSendNextSpecialGameEventSettings
        {
            NextGameEventSettings = new RaNextGameEventSettings
            {
                title_en = "Hunt",
                title_fr = "Chasse",
                startDateTimeStringISO8601 = DateTime.UtcNow.AddSeconds(startsInSeconds).ToString("o"),
                durationSeconds = 3600
            }
        });
    }

    [Fact]
    public void J28_TheEventLineFollowsThePhasesWithOneAlertEach()
    {
        StartAsGuest();
        var line = CanvasInterface.Instance.goGameEventInfoContainer.GetComponentInChildren<TextMeshProUGUI>();
        var alert = UnityEngine.Object.FindObjectOfType<PanelGameSentenceAlert>();
        // Before any event settings arrive, the line shows a treasure hunt with a countdown in
        // days, hours and minutes.
        Assert.Matches(@"^<b>Treasure hunt</b> - .+ at \d\d:\d\d, starts in <b>\d+d \d+h \d+m</b>$", line.text);

        // Game time runs 20 times faster than the event's clock: 11 game seconds outlast the alert
        // (10 s), not the phase (30 s).
        Host.ClockSpeed = 20;
        NextEvent(-1);
        Until(() => line.text == "<b>Hunt</b> is starting!", "the starting line");
        Assert.True(Shown(alert));
        Assert.Equal("<b>Hunt</b> is starting!", alert.goText.GetComponent<TextMeshProUGUI>().text);
        Run(11);
        Assert.False(Shown(alert));

        NextEvent(-100);
        // Begun 100 s ago, the event has 3500 s left, that is 58 min 20 s, so the line starts with
        // "58m ".
        Until(() => line.text.StartsWith("<b>Hunt</b> is in progress, <b>58m "), "the line in progress");
        Run(1);
        // The in-progress phase raises no alert.
        Assert.False(Shown(alert));

        // Begun 3590 s ago, only 10 s of the 3600 s remain, which falls in the ending phase.
        NextEvent(-3590);
        Until(() => line.text == "<b>Hunt</b> is ending!", "the ending line");
        Assert.True(Shown(alert));
        Run(11);
        Assert.False(Shown(alert));

        // Begun 4000 s ago, past its 3600 s duration, the event is finished, and this phase raises
        // no alert.
        NextEvent(-4000);
        Until(() => line.text == "<b>Hunt</b> is finished!", "the finished line");
        Assert.False(Shown(alert));

        // Teams are separated by '&', and fields by '+': team, captain, score, then members joined
        // by '$'. Each team gives one chat line with its captain and score.
        Server(new STCScoreEvent { Name = "Hunt", DataScore = "red+alice+5+alice$bob&blue+carl+3+carl" });
        Until(() => Chat().Contains("Team blue with captain carl got 3 !"), "the scores");
        Assert.Contains("Scores for event: Hunt", Chat());
        Assert.Contains("Team red with captain alice got 5 !", Chat());
    }

    [Fact]
    public void J29_AKickShowsTheMessageAndItsReloadStartsAgain()
    {
        StartAsGuest();
        // The SID is kept so UntilNewHandshake can tell the reload's handshake from this one.
        int sid = Engine.Main.GetSocketUID();
        using var admin = OtherPlayer.Connect();
        admin.Login("admin", "adminpw");
        admin.Send(new CTSKickCommand { To = Engine.GetMyPlayername(), Message = "spamming" });

        Until(() => PanelKickMessage.Instance && Text(PanelKickMessage.Instance.goKickMessage) == "spamming", "the kick message");
        // A kick loads #KickScene in place of the interface scene.
        Assert.True(SceneManager.GetSceneByName("#KickScene").isLoaded);
        Assert.False(SceneManager.GetSceneByName("#InterfaceComputer").isLoaded);
        Assert.Equal("Reload", Text(PanelKickMessage.Instance.goReloadGameButton));

        // Reload must bring a new handshake and put the guest back in Map_0_0.
        Host.Click(PanelKickMessage.Instance.goReloadGameButton);
        UntilNewHandshake(sid);
        Until(() => CharacterContainer.Mine && SceneManager.GetSceneByName("Map_0_0").isLoaded, "the guest back in the world");
    }

    [Fact]
    public void J29_TheMenuSoundAndMuteAndLogoutReloads()
    {
        StartAsGuest();
        var ci = CanvasInterface.Instance;
        var menu = UnityEngine.Object.FindObjectOfType<PanelMenu>();
        Assert.False(Shown(menu));
        Host.Click(menu.goExternalButtonOpener);
        Host.Click(menu.goButtonWebsite);
        // The website button logs the URL it opens and closes the menu.
        Assert.Contains(Host.LogLines, l => l.EndsWith("OpenURL http://localhost:17080/"));
        Assert.False(Shown(menu));

        Host.Click(menu.goExternalButtonOpener);
        Host.Click(menu.goButtonFullScreen);
        // The fullscreen button toggles between fullscreen window and windowed mode.
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Host.Click(menu.goButtonFullScreen);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);

        // Sound off sets the volume to 0 and swaps which sound button is visible. Sound on
        // reverses both.
        Host.Click(ci.goButtonSoundOff);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(ci.goButtonSoundOn.activeSelf && !ci.goButtonSoundOff.activeSelf);
        Host.Click(ci.goButtonSoundOn);
        Assert.Equal(1, AudioListener.volume);
        Assert.True(!ci.goButtonSoundOn.activeSelf && ci.goButtonSoundOff.activeSelf);

        Server(new STCMuteCommand { From = "modo", TimeSeconds = 60 });
        Until(() => Chat().Contains("modo muted you for 60 seconds !"), "the mute line");

        // Logout reloads the game, so it is checked through a new handshake.
        int sid = Engine.Main.GetSocketUID();
        Host.Click(menu.goButtonLogout);
        UntilNewHandshake(sid);
    }

    [Fact]
    public void J30_TheJailCountsDown300sThenTheReleaseTeleportsToMap_m2_0()
    {
        StartAsGuest();
        // The guest is teleported to Map_-2_0 at x -2, y 1, where walking left reaches the jail.
        Server(new STCTeleportMapCommand { Map = "Map_-2_0", X = -2, Y = 1 });
        Until(() => Engine.GetAccount().roomName == "Map_-2_0" && CharacterContainer.Mine, "the guest in Map_-2_0");
        var special = CanvasInterface.Instance.panelSpecialMapInfo;
        Assert.False(Shown(special));

        Host.SetKey(KeyCode.LeftArrow, true);
        Until(() => Shown(special), "the jail countdown");
        Host.SetKey(KeyCode.LeftArrow, false);
        // The countdown panel appears once the character is left of x -4.
        Assert.True(CharacterContainer.Mine.transform.position.x < -4);
        Assert.Equal("You are in jail, you must wait here for 300 seconds before making a release request.", Text(special.goMainText));
        Assert.False(special.goMainButtonAdaptableSize.activeSelf);

        // The clock runs 20 times faster to get through 300 s. The release button stays hidden
        // even at the last second and only appears after it.
        Host.ClockSpeed = 20;
        Until(() => Text(special.goMainText).Contains(" for 1 seconds "), "the countdown's last second", 30);
        Assert.False(special.goMainButtonAdaptableSize.activeSelf);
        Until(() => special.goMainButtonAdaptableSize.activeSelf, "the release button", 30);
        Host.ClockSpeed = 1;
        Assert.Equal("You can now make a release request.", Text(special.goMainText));

        Host.Click(special.goMainButtonAdaptableSize);
        // The release keeps the map and places the character on the right side.
        Until(() => CharacterContainer.Mine && CharacterContainer.Mine.transform.position.x > 6, "released at x 7.1");
        Assert.Equal("Map_-2_0", Engine.GetAccount().roomName);
        Assert.False(Shown(special));

        // Placed with its feet in the floor (y 0.714), it stands on it, stays and walks.
        var me = CharacterContainer.Mine;
        Until(() => StandsAt(1), "standing on the floor");
        Host.SetKey(KeyCode.LeftArrow, true);
        Run(0.2f);
        Host.SetKey(KeyCode.LeftArrow, false);
        Run(0.5f);
        // The me check confirms the character still exists. After a short walk left, it must be
        // below x 6.5, still standing and still in the same map.
        Assert.True(me && me.transform.position.x < 6.5f && StandsAt(1));
        Assert.Equal("Map_-2_0", Engine.GetAccount().roomName);
    }

    static string ShownLayer()
    {
        // GetComponentsInChildren skips inactive objects by default, so only active layers are
        // named. One active layer gives just its name, such as "SNOW".
        return string.Join(",", AtmosphereBox.Main.GetComponentsInChildren<SpriteRenderer>().Select(r => r.gameObject.name));
    }

    [Fact]
    public void J32_TheHandshakesAtmosphereAndAChangeSwitchTheLayer()
    {
        // The world's atmosphere reaches the client at the handshake, so the snow layer shows
        // without any change message.
        Start(world: w => w.atmosphere = EnumAtmosphere.SNOW);
        Until(() => CharacterContainer.Mine && AtmosphereBox.Main, "the guest enters the world");
        Assert.Equal("SNOW", ShownLayer());

        Server(new STCChangeAtmosphere { From = "modo", AtmosphereMode = EnumAtmosphere.NIGHT });
        Until(() => ShownLayer() == "NIGHT", "the night layer");
        // A guest sees the new layer but no chat line. After logging in as admin, the same change
        // is also announced in chat.
        Assert.DoesNotContain("modified weather", Chat());

        LoginAs("admin", "adminpw");
        Server(new STCChangeAtmosphere { From = "modo", AtmosphereMode = EnumAtmosphere.RAIN });
        Until(() => ShownLayer() == "RAIN", "the rain layer");
        Assert.Contains("modo modified weather to RAIN !", Chat());
    }
}
