// The "NewerWorldMapScene" builder: the world map, seen from above, with the exit button (level 0) and a
// button for each of the 12 combat levels, six to a camera screen.
using UnityEngine;

public static partial class Scenes
{
    // World x of the map's two camera screens; level n sits on screen (n-1)/6.
    public const float MapScreen1 = 0f, MapScreen2 = 40f;

    /// <summary>
    /// Level 0 is the exit, at (-18, 0, -10) on screen 1. For level n, i = (n - 1) % 6 picks one of
    /// six columns at x = screen - 15 + 6i, and z alternates between -4 for even i and 4 for odd i,
    /// giving a zigzag. For example, level 8 gives i = 1 on screen 2, so its spot is (40 - 15 + 6,
    /// 0, 4) = (31, 0, 4). Only levels 1 to 12 get distinct spots: level 13 gives i = 0 on screen
    /// 2, the same spot as level 7.
    /// </summary>
    public static Vector3 MapButtonPosition(int level)
    {
        if (level == 0) return new Vector3(MapScreen1 - 18f, 0f, -10f);
        int i = (level - 1) % 6;
        return new Vector3((level > 6 ? MapScreen2 : MapScreen1) - 15f + 6f * i, 0f, i % 2 == 0 ? -4f : 4f);
    }

    static void BuildMap()
    {
        GameObject camera = Obj("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        // The camera looks straight down (90 degrees) from 30 up over screen 1's x, so the map
        // first shows the exit and levels 1 to 6.
        camera.transform.position = new Vector3(MapScreen1, 30f, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        MapButtonHandler handler = Add<MapButtonHandler>("MapButtons", "MapButtons");
        handler.homeButtonTexture = Tex("homeButtonTexture", 96, 96);
        handler.arrow = Tex("arrow", 96, 96);
        handler.titleDockTexture = Tex("titleDockTexture", 400, 80);
        handler.puppyIcon = Tex("puppyIcon", 128, 128);
        handler.puppySlot = Tex("puppySlot", 128, 128);
        handler.orcBeaten = Tex("orcBeaten");
        handler.orcNotYet = Tex("orcNotYet");
        handler.dotNotWastedYet = Tex("dotNotWastedYet");
        handler.skin = Skin("skin");
        handler.diamondPlane = Prefab("diamondPlane");
        handler.diamondPlane.AddComponent<MeshRenderer>();
        handler.levelNumberText = Prefab("levelNumberText");
        handler.levelNumberText.AddComponent<TextMesh>();
        handler.levelNumberText.AddComponent<MeshRenderer>();
        handler.puppySlotPrefab = Prefab("puppySlotPrefab");
        handler.puppySlotPrefab.AddComponent<MeshRenderer>();
        handler.darkeningPlane = Prefab("darkeningPlane");
        handler.darkeningPlane.AddComponent<GUITexture>();
        // Two screens of levels; without the camera transition the map scrolls.
        handler.cameraTransitionOn = false;
        // There are two camera screens, matching MapScreen1 and MapScreen2, and highLimit's x is
        // screen 2's x, 40.
        handler.maxCameraScreens = 2;
        handler.cameraPos1 = MapScreen1;
        handler.cameraPos2 = MapScreen2;
        handler.highLimit = new Vector2(MapScreen2, 0f);

        GameObject route = Obj("Route", "Route");
        // The loop makes thirteen buttons (the exit plus 12 levels) but only 12 dots, since level
        // 0 stops before its dot. Each button is a child of the handler's scene object, so Child
        // makes it a plain scene object rather than a prefab.
        for (int level = 0; level <= 12; level++)
        {
            GameObject button = Child(handler.gameObject, level == 0 ? "Exit" : "Level " + level);
            // MapButton is a script and the MeshCollider makes the button tappable, so
            // Program.Screen reports the button itself, at its own position.
            button.AddComponent<MapButton>().level = level;
            button.AddComponent<MeshCollider>();
            button.AddComponent<MeshRenderer>();
            button.transform.position = MapButtonPosition(level);
            button.transform.localScale = new Vector3(3f, 1f, 3f);
            if (level == 0) continue;
            // Dots have no collider and sit under Route, so Program.Screen lists the top-level
            // Route once rather than each dot.
            GameObject dot = Child(route, "Dot " + level);
            dot.AddComponent<Dot>().level = level;
            dot.AddComponent<MeshRenderer>();
            // Each dot sits halfway between the previous button and this one. Level 1's dot lies
            // between the exit (-18, 0, -10) and (-15, 0, -4), at (-16.5, 0, -7). Level 7's dot
            // spans the screen gap, between (15, 0, 4) and (25, 0, -4), at (20, 0, 0).
            dot.transform.position = (MapButtonPosition(level - 1) + MapButtonPosition(level)) * 0.5f;
        }

        CombatInformationScreen info = Add<CombatInformationScreen>("CombatInfoWindow", "CombatInfoWindow");
        info.titleDockTexture = Tex("titleDockTexture", 400, 80);
        info.cancelButton = Tex("cancelButton", 64, 64);
        info.startCombatButton = Tex("startCombatButton", 300, 84);
        info.catTexture = Tex("catTexture", 96, 96);
        info.dogTexture = Tex("dogTexture", 96, 96);
        info.turtleTexture = Tex("turtleTexture", 96, 96);
        info.bearTexture = Tex("bearTexture", 96, 96);
        info.gruntTexture = Tex("gruntTexture", 96, 96);
        info.throwGruntTexture = Tex("throwGruntTexture", 96, 96);
        info.shamanTexture = Tex("shamanTexture", 96, 96);
        info.connectionAccept = Tex("connectionAccept", 160, 64);
        info.backgroundOpaqueTexture = Tex("backgroundOpaqueTexture");
        info.skin = Skin("skin");

        Add<LoadingScreenScript>("LoadingScreen", "LoadingScreen").background = Tex("background", 600, 300);
        AddTutorialLink();
    }

    // The tutorial's link in each scene; the village's OK button is wider.
    static void AddTutorialLink(int okButtonWidth = 160)
    {
        // The link is added with no tag, unlike most scene objects here.
        TutorialAgentSceneLink link = Add<TutorialAgentSceneLink>("TutorialAgentSceneLink");
        link.guideArrowTexture = Tex("guideArrowTexture", 64, 64);
        link.okButtonTexture = Tex("okButtonTexture", okButtonWidth, 64);
        link.tutorialAgentTexture = Tex("tutorialAgentTexture", 200, 300);
        link.skin = Skin("skin");
    }
}
