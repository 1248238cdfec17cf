// Stand-in for the Unity engine: Debug (to the host's log), Application, SystemInfo and the touch
// screen keyboard (there is none here: the host may type into it and set it Done).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Host.Write(LogType.Log, message);
        public static void Log(object message, Object context) => Host.Write(LogType.Log, message);
        public static void LogWarning(object message) => Host.Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Host.Write(LogType.Warning, message);
        public static void LogError(object message) => Host.Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Host.Write(LogType.Error, message);
        public static void LogException(Exception exception) => Host.Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Host.Write(LogType.Exception, exception);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The language of the process's UI culture (English when it is none of the known ones).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "fr": return SystemLanguage.French;
                    case "pt": return SystemLanguage.Portuguese;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>No browser here: the address is written to the log as "OpenURL url".</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>Ends the host loop (Host.QuitRequested).</summary>
        public static void Quit() => Host.QuitRequested = true;

        public static bool CanStreamedLevelBeLoaded(string levelName) => Runtime.registered.Exists(s => s.name == levelName);
    }

    public sealed class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    /// <summary>No touch keyboard here: Open returns one the host may type into (text) and finish (status).</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        public static bool isSupported => false;
        public string text { get; set; }
        public Status status { get; set; }
        public int characterLimit { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            Host.TouchKeyboard = new TouchScreenKeyboard { text = text, characterLimit = characterLimit };
            return Host.TouchKeyboard;
        }
    }
}
