// Shared test setup: the game started from the example's scenes (as the program does) against the
// server stand-in started in the test. The engine is static, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameFixture
{
    /// <summary>
    /// A fresh start: resets the host and the game's statics, restarts the server (none when
    /// withServer is false; world changes its data before anyone connects), registers the
    /// scenes and loads #Main.
    /// </summary>
    public static void Start(bool withServer = true, Action<GameServer.WorldData> world = null)
    {
        Host.Reset();
        Terminal.Reset();
        GameServer.Stop();
        typeof(Translate).GetField("stringsNotTranslated", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, new List<string>());
        Engine.mustNotTryAutoLoginAnymore = false;
        if (withServer)
        {
            GameServer.Start();
            world?.Invoke(GameServer.World);
        }
        Host.SetScreen(1280, 720);
        GameScenes.Register();
        Host.LoadFirstScene();
    }

    /// <summary>Starts and waits until the own guest character stands in its room.</summary>
    public static void StartAsGuest(Action<GameServer.WorldData> world = null)
    {
        Start(world: world);
        Until(() => CharacterContainer.Mine && Engine.GetAccount().roomName != null, "the guest enters the world");
    }

    /// <summary>Logs in through the login panel, as the player does, and waits until that account's character stands in its room.</summary>
    public static void LoginAs(string username, string password)
    {
        var login = CanvasInterface.Instance.panelLogin;
        Host.Click(CanvasInterface.Instance.panelButtonsGuest.goButtonLogin);
        login.goInputUsername.GetComponent<UnityEngine.UI.InputField>().text = username;
        login.goInputPassword.GetComponent<UnityEngine.UI.InputField>().text = password;
        Host.Click(login.goButtonLogin);
        Until(() => Engine.GetMyPlayername() == username && CharacterContainer.Mine && CharacterContainer.Mine.GetUsername() == username
            && Engine.GetAccount().roomName != null, username + " in the world");
    }

    /// <summary>Runs frames (the terminal typing queued lines) until cond holds; false on timeout.</summary>
    public static bool RunUntil(Func<bool> cond, float realSeconds = 15)
    {
        return Host.RunUntil(() =>
        {
            Terminal.Tick();
            return cond();
        }, realSeconds);
    }

    /// <summary>RunUntil that fails the test, with the log's last lines, on timeout.</summary>
    public static void Until(Func<bool> cond, string what, float realSeconds = 15)
    {
        Assert.True(RunUntil(cond, realSeconds), "Timed out: " + what + "\n" + string.Join("\n", Host.LogLines.TakeLast(30)));
    }

    /// <summary>Runs the frames of that much game time (Host.ClockSpeed makes it pass faster).</summary>
    public static void Run(float gameSeconds)
    {
        float end = Time.unscaledTime + gameSeconds;
        RunUntil(() => Time.unscaledTime >= end, float.MaxValue);
    }

    /// <summary>Whether the own character stands on the ground at height y.</summary>
    public static bool StandsAt(float y)
    {
        var me = CharacterContainer.Mine;
        return me.GetComponent<PlatformerCharacter2DCustom>().IsGrounded && Math.Abs(me.transform.position.y - y) < 0.05f;
    }

    /// <summary>The chat log as the terminal shows it.</summary>
    public static string Chat()
    {
        return string.Join("\n", Terminal.ChatLines());
    }

    /// <summary>Types a line into the chat field and presses Enter (done by the next frames).</summary>
    public static void Type(string line)
    {
        Terminal.Type(line);
    }

    public static string Text(GameObject go)
    {
        return go.GetComponentInChildren<UnityEngine.UI.Text>().text;
    }

    public static bool Shown(PanelBase panel)
    {
        return panel && !panel.IsHidden();
    }

    public static bool Logged(string part)
    {
        return Host.LogLines.Any(l => l.Contains(part));
    }
}
