// The start: plays Unity's part. It starts the server stand-in (unless GAME_SERVER_URL names a server),
// registers the scene builders, loads the loading scene and runs frames, taking one command a line on
// stdin: click X Y, drag X1 Y1 X2 Y2, key NAME, scroll AMOUNT (the mouse wheel), frames N, wait SECONDS,
// pause (the player leaves and returns), screen, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        GameServer.Server server = Scenes.Start();
        try
        {
            string line;
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") { Application.Quit(); break; }
                if (!Run(line)) Console.WriteLine("? " + line);
            }
        }
        finally
        {
            if (server != null)
            {
                Thread.Sleep(1000); // what the game sent on quitting reaches the server stand-in first
                server.Stop();
            }
        }
        return 0;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // One command; false when it is not understood.
    public static bool Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a[0])
        {
            case "click" when a.Length == 3:
                Input.QueuePress(F(a[1]), F(a[2]));
                Input.QueueRelease(F(a[1]), F(a[2]));
                Frames(3);
                return true;
            case "drag" when a.Length == 5:
                Input.QueuePress(F(a[1]), F(a[2]));
                for (int i = 1; i <= 10; i++)
                    Input.QueueMove(F(a[1]) + (F(a[3]) - F(a[1])) * i / 10, F(a[2]) + (F(a[4]) - F(a[2])) * i / 10);
                Input.QueueRelease(F(a[3]), F(a[4]));
                Frames(13);
                return true;
            case "key" when a.Length == 2 && Enum.TryParse(a[1], true, out KeyCode key):
                Input.QueueKey(key);
                Frames(2);
                return true;
            case "scroll" when a.Length == 2:
                Input.QueueScroll(F(a[1]));
                Frames(2);
                return true;
            case "frames" when a.Length == 2:
                Frames(int.Parse(a[1]));
                return true;
            case "wait" when a.Length == 2:
                Wait(F(a[1]));
                return true;
            case "pause" when a.Length == 1:
                // The player leaves the game and comes back, as the host tells the scripts.
                Engine.SendToAll("OnApplicationPause", true);
                Frames(1);
                Engine.SendToAll("OnApplicationPause", false);
                Frames(2);
                return true;
            case "screen" when a.Length == 1:
                Console.Write(Screen());
                return true;
        }
        return false;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.RunFrame(FrameTime);
    }

    // Frames paced to real time, so the game's clock and the wall clock agree.
    public static void Wait(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds && !Engine.quitRequested)
        {
            Engine.RunFrame(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    // What the last OnGUI pass drew, and where the world objects stand on screen: each one that can be
    // tapped, and each one that is drawn.
    public static string Screen()
    {
        var text = new System.Text.StringBuilder();
        text.AppendLine("scene " + Engine.loadedLevel);
        foreach (GUI.DrawnElement e in GUI.Drawn) text.AppendLine(e.ToString());
        Camera camera = Camera.main;
        var shown = new System.Collections.Generic.HashSet<GameObject>();
        foreach (GameObject g in Engine.SceneObjects().Where(g => g.active))
        {
            // A tappable part stands for the scripted object it belongs to (a building's mesh for the building).
            GameObject o = g.GetComponent<Collider>() == null ? null
                : g.GetComponent<MonoBehaviour>() != null || g.transform.parent == null ? g : g.transform.parent.gameObject;
            if (o == null && g.transform.parent == null && g.GetComponentsInChildren<Renderer>().Length > 0) o = g;
            if (o == null || camera == null || !shown.Add(o)) continue;
            Vector3 p = camera.WorldToScreenPoint(o.transform.position);
            if (p.z <= 0) continue;
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "object {0} \"{1}\" at ({2:0}, {3:0})",
                o.tag, o.name, p.x, UnityEngine.Screen.height - p.y));
        }
        return text.ToString();
    }
}
