// Player stand-in: does the Unity player's part. Loads the boot scene "start" from the data folder,
// runs frames in real time at the game's frame rate, takes typed input on standard input (one
// command a line) and prints the screen.
//   click <object path>      NGUI click on that active object
//   type <object path> <text> sets an UIInput's value
//   key <KeyCode>            presses a key (e.g. key Escape)
//   swipe <left|right|up|down>
//   tap <object path>        a touch at that object's point on the screen, seen by the world camera
//   wait <seconds>           lets frames run before the next command
//   background <seconds>     the app goes to the background for that long and comes back
//   screen                   prints every active UI object with its text, sprite, value or state
//   quit
// Options: --data <folder> (default: Data beside the program), --persistent <folder> (default:
// ./persistent). --pack <assets> <data> builds the data folder (used by the build).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly ConcurrentQueue<string> s_lines = new ConcurrentQueue<string>();

    public static int Main(string[] args)
    {
        string data = Path.Combine(AppContext.BaseDirectory, "Data");
        string persistent = "persistent";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--pack")
            {
                Bundles.Pack(args[i + 1], args[i + 2]);
                return 0;
            }
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--persistent") persistent = args[++i];
        }

        Console.OutputEncoding = System.Text.Encoding.UTF8;
        typeof(GameClient).Assembly.GetTypes();
        typeof(UICamera).Assembly.GetTypes();
        Runtime.Init(data, persistent);
        Runtime.LoadScene("start");

        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) s_lines.Enqueue(line);
        }) { IsBackground = true };
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        while (!Runtime.QuitRequested)
        {
            string line;
            while (clock.Elapsed.TotalSeconds >= waitUntil && !Input.Busy && !UICamera.Busy && s_lines.TryDequeue(out line))
            {
                double wait = Command(line.Trim());
                if (wait < 0) Application.Quit();
                waitUntil = clock.Elapsed.TotalSeconds + Math.Max(wait, 0);
            }
            Runtime.Step();
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            next += 1.0 / fps;
            double sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            else next = clock.Elapsed.TotalSeconds;
        }
        Runtime.Quit();
        Console.Out.Flush();
        return 0;
    }

    /// <summary>Runs one typed command; returns the seconds to wait before the next, or -1 to quit.</summary>
    static double Command(string line)
    {
        if (line.Length == 0) return 0;
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = parts[0];
        string arg = parts.Length > 1 ? parts[1] : string.Empty;
        switch (verb)
        {
            case "quit":
                return -1;
            case "wait":
                return double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
            case "background":
                Runtime.Background(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                Reply("back after " + arg);
                break;
            case "screen":
                Console.Out.Write(ScreenDump.Dump());
                break;
            case "click":
            {
                GameObject go = ScreenDump.FindActive(arg);
                Reply(go == null ? "no object " + arg : UICamera.Click(go) ? "clicked " + arg : "not clickable " + arg);
                break;
            }
            case "type":
            {
                GameObject go = ScreenDump.FindActive(arg);
                UIInput input = go == null ? null : go.GetComponent<UIInput>();
                if (input == null) Reply("no input " + arg);
                else
                {
                    input.value = parts.Length > 2 ? parts[2] : string.Empty;
                    Reply("typed " + arg);
                }
                break;
            }
            case "key":
            {
                KeyCode key;
                if (Enum.TryParse(arg, true, out key))
                {
                    Input.QueueKey(key);
                    Reply("key " + key);
                }
                else Reply("no key " + arg);
                break;
            }
            case "swipe":
                Reply(Gestures.Swipe(arg) ? "swiped " + arg : "no direction " + arg);
                break;
            case "tap":
            {
                GameObject go = ScreenDump.FindActive(arg);
                Reply(go == null ? "no object " + arg : Gestures.Tap(go) ? "tapped " + arg : "not on screen " + arg);
                break;
            }
            default:
                Reply("unknown command " + verb);
                break;
        }
        return 0;
    }

    static void Reply(string text)
    {
        Console.Out.WriteLine(text);
        Console.Out.Flush();
    }
}
