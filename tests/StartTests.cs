// Jobs J1-J5: start and connect, the guest enters the world, the guest picks a name, account login,
// translation.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

public class StartTests
{
    [Fact]
    public void J1_StartConnectsAndTheHandshakeIsAnswered()
    {
        Start();
        // Every loading text seen while polling is kept, because "Connection..." may be gone by
        // the time the wait ends.
        var shown = new List<string>();
        Until(() =>
        {
            shown.Add(Terminal.LoadingText());
            return Engine.GetMyPlayername() != null;
        }, "the login info answering CTSSendClientInfo");

        Assert.Contains("Connection...", shown);
        Assert.True(SceneManager.GetSceneByName("#InterfaceComputer").isLoaded);
        Assert.True(SceneManager.GetSceneByName("#AtmosphereMapLayer").isLoaded);
        Assert.True(Logged("Localized texts loaded from localizedText_en.json"));
        // The server names the guest after the SID its handshake gave.
        Assert.Equal("Guest" + Engine.Main.GetSocketUID(), Engine.GetMyPlayername());

        // A frame of a type this client lacks is skipped and the next ones are still read.
        GameServer.SendRawToAll("STCNoSuchMessage|||{}");
        // A known frame sent just after the unknown one shows the reader kept going.
        GameServer.SendRawToAll("STCSendSystemMessage|||{\"Message\":\"still reading\"}");
        Until(() => Chat().Contains("still reading"), "the frame after the unknown one");
    }

    [Fact]
    public void J1_ATooOldClientLoadsOldVersionAndDoesNotRetry()
    {
        // A minimum version one above the client's makes the client load #OldVersion.
        Start(world: w => w.minimumClientVersion = CommonSettings.VERSION + 1);
        Until(() => SceneManager.GetSceneByName("#OldVersion").isLoaded, "#OldVersion");
        Run(3);
        // After three more seconds there is still only one connect attempt and no player name, so
        // the client did not retry.
        Assert.Single(Host.LogLines, l => l.Contains("Try to connect to"));
        Assert.Null(Engine.GetMyPlayername());
    }

    [Fact]
    public void J1_WithoutServerItRetriesOnTheOtherAddress()
    {
        Start(withServer: false);
        Until(() => Terminal.LoadingText() == "Trying to connect... (1)", "the first retry");
        Assert.True(Logged("Try to connect to wss://localhost:17443/"));
        Assert.True(Logged("Try to connect to wss://127.0.0.1:17443/"));
    }

    [Fact]
    public void J1_ALostConnectionReloadsTheGameUpToANewHandshake()
    {
        StartAsGuest();
        // The current Engine is kept because a reload creates a new one. The wait compares against
        // it.
        var engine = Engine.Main;
        GameServer.Stop();
        Until(() => Logged("Not connected to server anymore"), "the lost connection");
        // The server is started again so the reload can complete a handshake.
        GameServer.Start();
        Until(() => Engine.Main != engine && Engine.GetMyPlayername() != null && CharacterContainer.Mine, "the game started again");
    }

    [Fact]
    public void J2_TheGuestStandsInMap_0_0WithTheRoomsNPCs()
    {
        StartAsGuest();
        var name = Engine.GetMyPlayername();
        var ci = CanvasInterface.Instance;

        Assert.StartsWith("Guest", name);
        Assert.Equal("Map_0_0", Engine.GetAccount().roomName);
        Assert.Equal(name, CharacterContainer.Mine.GetUsername());
        // Both quest and shop characters of Map_0_0 are loaded as NPCs alongside the guest.
        Assert.True(CharacterContainer.Find("Marchand").IsNPC);
        Assert.True(CharacterContainer.Find("Professeur").IsNPC);
        Assert.Contains("Welcome to you " + name + " !", Chat());
        Assert.Equal(name, Text(ci.goTextUsername));
        Assert.Equal("Map [0, 0]", Text(ci.goTextNameMap));
        Assert.Equal("Level " + Engine.GetAccount().Level, Text(ci.goTextExperienceLevel));
        Assert.Equal(Engine.GetAccount().XP + " Exp.", Text(ci.goTextExperience));
        Assert.Equal("10", ci.panelTop.goTechtronAmount.GetComponent<TMPro.TextMeshProUGUI>().text);
        // The guest spawns near x 0, checked to one decimal.
        Assert.Equal(0, CharacterContainer.Mine.transform.position.x, 1);
        Assert.True(Shown(ci.panelButtonsGuest));
        Assert.True(ci.goButtonOpenLogin.activeSelf);
    }

    [Fact]
    public void J3_AcceptWithANameGivesTheNewName()
    {
        StartAsGuest();
        var intro = Object.FindObjectOfType<PanelIntro>();
        Assert.True(Shown(intro));

        // The typed name "bob" comes back from the server as "bob_" followed by the SID.
        intro.goInputUsername.GetComponent<InputField>().text = "bob";
        Host.Click(intro.goBtnAccept);

        Until(() => Engine.GetMyPlayername() == "bob_" + Engine.Main.GetSocketUID(), "the new name");
        Assert.False(Shown(intro));
        Until(() => CharacterContainer.Find("bob_" + Engine.Main.GetSocketUID()), "the character with the new name");
    }

    [Fact]
    public void J4_TheGuestButtonClosesTheLoginAndBlinksTheJoysticks()
    {
        StartAsGuest();
        var ci = CanvasInterface.Instance;
        Host.Click(ci.panelButtonsGuest.goButtonLogin);
        Assert.True(Shown(ci.panelLogin));
        Host.Click(ci.panelLogin.goButtonRegister);
        Assert.True(Logged("OpenURL http://localhost:17080/register"));

        Host.Click(ci.panelLogin.goButtonGuest);
        Assert.False(Shown(ci.panelLogin));
        // The joystick's first child is its handle. Blinking means it turns inactive at some point
        // during the wait.
        var handle = ci.variableJoystick.transform.GetChild(0).gameObject;
        Until(() => !handle.activeSelf, "the joystick's handle blinks", 2);
    }

    [Fact]
    public void J4_LoginWithTheRightPasswordGivesTheMemberLayout()
    {
        StartAsGuest();
        var ci = CanvasInterface.Instance;
        Login("alice", "wrong");
        Until(() => Terminal.AlertText() == "Error wrong login information! Try again!", "the alert");
        Assert.Contains("Error wrong login information! Try again!", Chat());
        // After a wrong password, the login button is still active, so the next attempt can be
        // made from the same panel.
        Assert.True(ci.panelLogin.goButtonLogin.activeSelf);

        Login("alice", "alicepw");
        Until(() => Engine.GetMyPlayername() == "alice" && !Shown(ci.panelLogin), "alice logged in");
        Assert.NotEqual(EnumUserRole.GUEST, Engine.GetAccount().role);
        Assert.False(Shown(ci.panelButtonsGuest));
        Assert.False(ci.goButtonOpenLogin.activeSelf);
    }

    /// <summary>
    /// Opens the login panel only if it is hidden, then fills both fields and submits.
    /// </summary>
    static void Login(string username, string password)
    {
        var login = CanvasInterface.Instance.panelLogin;
        if (!Shown(login))
        {
            Host.Click(CanvasInterface.Instance.panelButtonsGuest.goButtonLogin);
        }
        login.goInputUsername.GetComponent<InputField>().text = username;
        login.goInputPassword.GetComponent<InputField>().text = password;
        Host.Click(login.goButtonLogin);
    }

    [Fact]
    public void J5_AFrenchSystemShowsTheFrenchTexts()
    {
        // The culture is restored in finally even if the start throws. The French texts are
        // expected to remain afterwards, as the asserts below check.
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try
        {
            StartAsGuest();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        var ci = CanvasInterface.Instance;

        Assert.Contains("Bienvenue à toi " + Engine.GetMyPlayername() + " !", Chat());
        Assert.Equal("Carte [0, 0]", Text(ci.goTextNameMap));
        Assert.Equal("Bienvenue", Text(Object.FindObjectOfType<PanelIntro>().goTitleWelcome));
        // The missing translations line ends with an empty list, so every key has a French text.
        Assert.Contains(Host.LogLines, l => l.EndsWith("Missing translations: "));
    }
}
