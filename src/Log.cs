/*
 * Console logging helpers: show puts the level in brackets before the message, and print_r renders
 * any object as indented JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class Log
{
    public static void show(string message, EnumLogLevel level = EnumLogLevel.MAIN_FUNCTION)
    {
        Debug.Log("[" + level + "] " + message);
    }

    public static string print_r(object o)
    {
        return JsonConvert.SerializeObject(o, Formatting.Indented);
    }
}
