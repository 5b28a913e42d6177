// The scenes, as Unity would build them from its scene files: each builder makes the scene's objects with
// their tags, scripts and the inspector values the scripts need. The game's art is not here: textures,
// skins and meshes are blank placeholders named after the field or key they fill.
using System;
using UnityEngine;

public static partial class Scenes
{
    public const string Loading = "Loading";

    // The settings, the server stand-in (unless GAME_SERVER_URL names a server), the scenes, and the
    // loading scene loaded. Returns the server stand-in it started, or null.
    public static GameServer.Server Start()
    {
        GameServer.Server server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            server = new GameServer.Server();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start());
        }
        Register();
        Engine.LoadScene(Loading);
        return server;
    }

    public static void Register()
    {
        Engine.RegisterScene(Loading, BuildLoading);
        Engine.RegisterScene("NewVillage", BuildVillage);
        Engine.RegisterScene("NewerWorldMapScene", BuildMap);
        Engine.RegisterScene("NewCombat", BuildCombat);
    }

    static GameObject Obj(string name, string tag = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        return g;
    }

    static T Add<T>(string name, string tag = null) where T : Component
    {
        return Obj(name, tag).AddComponent<T>();
    }

    static GameObject Prefab(string name, string tag = null)
    {
        GameObject g = Engine.NewPrefab(name);
        if (tag != null) g.tag = tag;
        return g;
    }

    // A child object under a prefab or a scene object.
    static GameObject Child(GameObject parent, string name, string tag = null)
    {
        GameObject g = Engine.InScene(parent) ? new GameObject(name) : Engine.NewPrefab(name);
        if (tag != null) g.tag = tag;
        g.transform.parent = parent.transform;
        return g;
    }

    public static Texture2D Tex(string name, int width = 64, int height = 64)
    {
        return new Texture2D(width, height) { name = name };
    }

    static GUISkin Skin(string name)
    {
        return new GUISkin { name = name };
    }

    static void BuildLoading()
    {
        LoadingScreenScript loadingScreen = Add<LoadingScreenScript>("LoadingScreen");
        loadingScreen.background = Tex("background", 600, 300);
        LoadNextLevel loader = Add<LoadNextLevel>("LoadNextLevel");
        loader.levelToLoad = "NewVillage";
        loader.loadingScreen = loadingScreen;
        loader.noConnectionOrc = Tex("noConnectionOrc", 256, 256);
        loader.acceptButton = Tex("acceptButton", 160, 64);
        loader.skin = Skin("skin");
        // The More Games tile's loader; it keeps itself across loads.
        Add<ApplifierLoader>("ApplifierLoader", "Applifier");
    }
}
