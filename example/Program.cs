// The start: what Unity does when the game is opened. It registers the scenes, loads the first one
// and runs the frames at 60 a second; the terminal is the screen and keyboard. "--log" also prints
// the game's log.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Contains("--log"))
        {
            Host.OnLog += (type, text) => Console.WriteLine("[" + type + "] " + text);
        }
        Host.SetScreen(1280, 720);
        GameScenes.Register();
        Host.LoadFirstScene();

        var keyboard = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Terminal.Type(line);
            }
        });
        keyboard.IsBackground = true;
        keyboard.Start();

        Terminal.Echo = true;
        Host.Run(() =>
        {
            Terminal.Tick();
            return false;
        });
    }
}
