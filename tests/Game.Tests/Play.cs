using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Plays the game in the test process as the start program does: the same scene builders, the server
// stand-in, frames and clicks. Start() stands for launching the game anew: the game's static state is
// reset as a new process would have it, and the save files are kept or removed.
public static class Play
{
    static GameServer.Server server;
    static readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

    public static GameServer.Server Server { get { return server; } }

    // Before any test: the settings, the server stand-in, and the game's static fields as a new process
    // has them (every class initialised), kept to start each game from.
    [ModuleInitializer]
    internal static void Setup()
    {
        server = new GameServer.Server();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
        foreach (Type type in typeof(LoadNextLevel).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }
    }

    static object Copy(object value, Dictionary<object, object> copies)
    {
        if (value == null || value is string || value is Delegate || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
        if (copies.TryGetValue(value, out object done)) return done;
        object copy = value is Array a ? a.Clone() : MemberwiseClone(value);
        copies[value] = copy;
        if (copy is Array array)
            for (int i = 0; i < array.Length; i++) array.SetValue(Copy(array.GetValue(i), copies), i);
        else
            for (Type t = copy.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Copy(f.GetValue(copy), copies));
        return copy;
    }

    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    static object MemberwiseClone(object value) { return memberwiseClone.Invoke(value, null); }

    public static void Start(bool keepSave = false)
    {
        Engine.Reset();
        Input.Reset();
        Debug.lines.Clear();
        if (!keepSave && Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Directory.CreateDirectory(saveFolder);
        foreach (var pair in initialStatics)
            pair.Key.SetValue(null, Copy(pair.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
        Scenes.Register();
        Engine.LoadScene(Scenes.Loading);
    }

    public static void Frames(int n) { Program.Frames(n); }
    public static void Wait(float seconds) { Program.Wait(seconds); }
    public static void Run(string command) { if (!Program.Run(command)) throw new ArgumentException(command); }
    public static string Screen() { return Program.Screen(); }

    // Runs frames until the condition holds; fails after maxFrames, and not before the given seconds, so
    // that replies from the server can arrive.
    public static void Until(Func<bool> condition, int maxFrames = 900, string what = "condition", int seconds = 5)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < seconds * 1000; i++)
        {
            if (condition()) return;
            Engine.RunFrame(Program.FrameTime);
            System.Threading.Thread.Sleep(1);
        }
        throw new TimeoutException(what + " not reached; screen:\n" + Screen() + "log:\n" + string.Join("\n", Debug.lines.TakeLast(20)) + "\nexceptions:\n" + string.Join("\n", Engine.exceptions));
    }

    // Runs the body with the server stopped and its port held, so that nothing else answers there, and
    // waits for the connection error; a call that hangs ends at the WWW stand-in's timeout.
    public static void WithoutServer(Action body)
    {
        int port = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL")).Port;
        server.Stop();
        try
        {
            using (var hold = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                hold.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                hold.Bind(new IPEndPoint(IPAddress.Loopback, port));
                body();
                Until(() => Drawn("Refresh") != null, 300, "connection error", 65);
                Assert.Contains(GUI.Drawn, e => e.text != null && e.text.StartsWith("Connection error!"));
            }
        }
        finally { server.Start(port); }
    }

    public static void UntilScene(string scene) { Until(() => Engine.loadedLevel == scene && Engine.frameCount > 0, 900, "scene " + scene); Frames(3); }

    public static void StartVillage(bool keepSave = false)
    {
        Start(keepSave);
        UntilScene("NewVillage");
    }

    // The editor's admin menu: opens it and clicks one of its buttons.
    public static void Admin(string button)
    {
        if (Drawn(button) == null) { Click("Admin Menu"); Frames(30); }
        Click(button);
        Frames(30);
    }

    // A village with the tutorial done, as the editor menu's "Skip tutorial" leaves it, the menu closed.
    public static void StartFinished()
    {
        StartVillage();
        Admin("Skip tutorial");
        Click("Admin Menu");
        Frames(30);
    }

    public static void ClickTexture(string texture)
    {
        GUI.DrawnElement e = GUI.Drawn.LastOrDefault(d => d.texture == texture) ?? throw new ArgumentException("no " + texture + "\n" + Screen());
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", e.rect.x + e.rect.width / 2, e.rect.y + e.rect.height / 2));
    }

    public static GUI.DrawnElement Drawn(string text)
    {
        return GUI.Drawn.LastOrDefault(e => e.text == text);
    }

    // Clicks the middle of the last drawn element with this text (a button's label).
    public static void Click(string text)
    {
        GUI.DrawnElement e = Drawn(text) ?? throw new ArgumentException("nothing drawn says " + text + "\n" + Screen());
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", e.rect.x + e.rect.width / 2, e.rect.y + e.rect.height / 2));
    }
}
