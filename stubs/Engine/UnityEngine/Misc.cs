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
        public static bool isDebugBuild => true;

        public static void Log(object message) => Host.Write(LogType.Log, message);
        public static void Log(object message, Object context) => Host.Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Host.Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Host.Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Host.Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Host.Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Host.Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Host.Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Host.Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Host.Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Host.Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Host.Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Host.Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static string version { get; set; } = "1.0";
        public static string productName => "Game";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "persistent");

        /// <summary>The language of the process's UI culture (English when it is none of the known ones).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "fr": return SystemLanguage.French;
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "nl": return SystemLanguage.Dutch;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>No browser here: the address is written to the log as "OpenURL url".</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>Ends the host loop (Host.QuitRequested).</summary>
        public static void Quit() => Host.QuitRequested = true;
        public static void Quit(int exitCode) => Quit();

        public static bool CanStreamedLevelBeLoaded(string levelName) => Runtime.registered.Exists(s => s.name == levelName);
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0 && levelIndex < Runtime.registered.Count;
    }

    public sealed class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => Environment.MachineName.GetHashCode().ToString("x8");
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, Social = 9, Search = 10 }

    /// <summary>No touch keyboard here: Open returns one the host may type into (text) and finish (status).</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        public static bool isSupported => false;
        public static bool visible => Host.TouchKeyboard != null && Host.TouchKeyboard.status == Status.Visible;
        public string text { get; set; }
        public Status status { get; set; }
        public bool active { get; set; } = true;
        public int characterLimit { get; set; }

        public static TouchScreenKeyboard Open(string text) => Open(text, TouchScreenKeyboardType.Default, true, false, false, false, "", 0);

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            Host.TouchKeyboard = new TouchScreenKeyboard { text = text, characterLimit = characterLimit };
            return Host.TouchKeyboard;
        }
    }
}
