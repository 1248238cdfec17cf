// The terminal is the game's screen and keyboard: it shows the loading text, the chat log (rich-text
// tags removed) and the alerts as they change, and types each line given into the chat field, then
// presses Enter, as the player does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Terminal
{
    static readonly ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
    static bool enterHeld, lineTyped;
    static string loading, alert, sentence;
    static List<string> chat = new List<string>();

    /// <summary>Write what changes on the console.</summary>
    public static bool Echo;

    /// <summary>Queues a line to type into the chat field (any thread).</summary>
    public static void Type(string line)
    {
        typed.Enqueue(line);
    }

    /// <summary>
    /// Once a frame: types the next queued line, presses Enter the frame after (the field holds the
    /// text for a frame, as when a player types) or releases Enter, then shows what changed.
    /// </summary>
    public static void Tick()
    {
        if (enterHeld)
        {
            Host.SetKey(KeyCode.Return, false);
            enterHeld = false;
        }
        else if (lineTyped)
        {
            Host.SetKey(KeyCode.Return, true);
            enterHeld = true;
            lineTyped = false;
        }
        else if (CanvasInterface.Instance && CharacterContainer.Mine && typed.TryDequeue(out var line))
        {
            var field = CanvasInterface.Instance.goInputMessage;
            Host.Click(field);
            field.GetComponent<InputField>().text = line;
            lineTyped = true;
        }
        if (Echo)
        {
            Show();
        }
    }

    public static void Reset()
    {
        typed.Clear();
        enterHeld = lineTyped = false;
        loading = alert = sentence = null;
        chat = new List<string>();
    }

    /// <summary>The loading canvas's message.</summary>
    public static string LoadingText()
    {
        return CanvasLoading.Instance ? CanvasLoading.Instance.goMessage.GetComponent<Text>().text : "";
    }

    /// <summary>The chat log's lines without their rich-text tags.</summary>
    public static List<string> ChatLines()
    {
        if (!CanvasInterface.Instance)
        {
            return new List<string>();
        }
        var text = CanvasInterface.Instance.goScrollView.GetComponentInChildren<TMP_InputField>().text;
        return Strip(text).Split('\n').Where(l => l.Trim() != "").ToList();
    }

    /// <summary>The alert's message while it shows, else null.</summary>
    public static string AlertText()
    {
        var panel = PanelAlert.Instance;
        return panel && !panel.IsHidden() ? panel.goAlertMessage.GetComponent<Text>().text : null;
    }

    /// <summary>The game's sentence alert while it shows, else null.</summary>
    public static string SentenceText()
    {
        var panel = PanelGameSentenceAlert.Instance;
        return panel && !panel.IsHidden() ? panel.goText.GetComponentInChildren<TextMeshProUGUI>().text : null;
    }

    public static string Strip(string text)
    {
        // <noparse> keeps what it wraps as text: its content is kept, its tags dropped.
        text = Regex.Replace(text ?? "", "<noparse>(.*?)</noparse>", m => m.Groups[1].Value.Replace("<", "\u0001"));
        return Regex.Replace(text, "<[^>]*>", "").Replace("\u0001", "<");
    }

    static void Show()
    {
        Changed(ref loading, LoadingText(), "[Loading] ");
        Changed(ref alert, AlertText(), "[Alert] ");
        Changed(ref sentence, Strip(SentenceText()), "[Event] ");
        var lines = ChatLines();
        int overlap = Math.Min(chat.Count, lines.Count);
        // The log drops old lines from its top: print only the lines after what is already shown.
        while (overlap > 0 && !chat.Skip(chat.Count - overlap).SequenceEqual(lines.Take(overlap)))
        {
            overlap--;
        }
        foreach (var line in lines.Skip(overlap))
        {
            Console.WriteLine(line);
        }
        chat = lines;
    }

    static void Changed(ref string shown, string now, string prefix)
    {
        if (now != shown && !string.IsNullOrEmpty(now))
        {
            Console.WriteLine(prefix + now);
        }
        shown = now;
    }
}
