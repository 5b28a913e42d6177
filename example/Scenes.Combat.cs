// The "NewCombat" builder: the player's base at the near end of the field (z < 0), the orcs' base at the
// far end, the camera behind the player's base, the unit prefabs and the battle's GUI.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Both bases sit on the x = 0 line, 24 apart (z -12 and 12). The two values must stay
    /// different, because BuildCombat tells the bases apart only by comparing each position with
    /// OrcBase; equal values would name and flag both as the orc base.
    /// </summary>
    public static readonly Vector3 PlayerBase = new Vector3(0f, 0f, -12f), OrcBase = new Vector3(0f, 0f, 12f);

    static void BuildCombat()
    {
        GameObject camera = Obj("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        // The camera stands 16 behind the player's base (z -28 against -12) and 19.3 up, pitched
        // 40 degrees down so it looks along +z towards the orcs.
        camera.transform.position = new Vector3(0f, 19.3f, -28f);
        camera.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
        HealthBars bars = camera.AddComponent<HealthBars>();
        bars.width = 40;
        bars.height = 6;
        bars.backgroundMaterial = new Material { color = Color.black };
        bars.fillMaterialFriendly = new Material { color = Color.green };
        bars.fillMaterialEnemy = new Material { color = Color.red };
        // The distances stay ordered, min 20 ≤ desired 30 ≤ max 50. The desired target (0, 0, -5)
        // lies on the field's centre line, between the player's base and the middle of the field.
        NewCombatCamera view = camera.AddComponent<NewCombatCamera>();
        view.minDistance = 20f;
        view.maxDistance = 50f;
        view.desiredDistance = 30f;
        view.yMinLimit = 30;
        view.yMaxLimit = 60;
        view.desiredTarget = new Vector3(0f, 0f, -5f);
        view.targetLimits = new Vector3(10f, 0f, 12f);

        Add<CombatFramework>("Framework", "Framework").waveTime = 12f;

        NewCombatUI ui = Add<NewCombatUI>("CombatUI", "CombatUI");
        ui.guiSkin = Skin("guiSkin");
        ui.starTexture = Tex("starTexture", 32, 32);
        ui.forfeitTexture = Tex("forfeitTexture", 80, 80);
        ui.waveMeterTexture = Tex("waveMeterTexture", 512, 40);
        ui.bannerTexture = Tex("bannerTexture", 600, 149);
        ui.startTexture = Tex("startTexture", 101, 101);
        ui.startBWTexture = Tex("startBWTexture", 101, 101);
        ui.connectionAccept = Tex("connectionAccept", 160, 64);
        ui.noConnectionOrc = Tex("noConnectionOrc", 256, 256);
        ui.youWinOnly = Tex("youWinOnly", 400, 120);
        ui.puppySlot = Tex("puppySlot", 128, 128);
        ui.puppyIcon = Tex("puppyIcon", 128, 128);
        ui.coin = Tex("coin", 64, 64);
        ui.premium = Tex("premium", 64, 64);
        ui.buyButton = Tex("buyButton", 389, 84);
        ui.titleDock = Tex("titleDock", 400, 80);
        ui.forfeitPosition = new Vector2(10f, 10f);
        // This is centred horizontally on a 1024-wide layout: 312 + 400 / 2 = 512.
        ui.deploymentRectangle = new Rect(312f, 30f, 400f, 20f);
        ui.winScreenWidth = 600;
        ui.winScreenHeight = 420;
        ui.winLabelWidth = 400;
        ui.winLabelHeight = 80;
        ui.starRadius = 2f;

        // Pets are found by unitID, orcs by list index unitID-1: the entries go in unitID order.
        GameObject star = Prefab("Star", "CombatStar");
        star.AddComponent<StarScript>();
        GameObject damage = Prefab("damageParticle");
        GameObject projectile = Prefab("projectile");
        ProjectileControlScript flight = projectile.AddComponent<ProjectileControlScript>();
        flight.speed = 20f;
        flight.hitRange = 0.5f;
        UnitPrefabContainer container = Add<UnitPrefabContainer>("UnitPrefabContainer", "UnitPrefabContainer");
        container.prefabInformations = new List<UnitPrefabInformation>();
        // Ids run from 1 to 7 with no gap, so Unit 5, for instance, lands at list index 4. Ids 1,
        // 2, 5 and 6 are UnitName's player units; 3, 4 and 7 are not in that enum.
        for (int id = 1; id <= 7; id++)
        {
            GameObject unit = Prefab("Unit " + id);
            UnitScript script = unit.AddComponent<UnitScript>();
            script.damageParticlePrefab = damage;
            script.energyPrefab = star;
            // Only units 1, 3 and 7 get the shared projectile prefab, which flies at speed 20 and
            // hits within 0.5. The others leave the field unset.
            if (id == 1 || id == 3 || id == 7) script.projectileParticlePrefab = projectile;
            // The Visuals child, not the unit root, carries the death script, the renderer and an
            // Animation with four one-second clips.
            GameObject visuals = Child(unit, "Visuals");
            visuals.AddComponent<UnitDieScript>();
            visuals.AddComponent<MeshRenderer>();
            Animation animation = visuals.AddComponent<Animation>();
            foreach (string clip in new[] { "move", "attack", "idle", "die" })
                animation.AddClip(new AnimationClip { length = 1f }, clip);
            // Health bars anchor 2 above a unit here and 4 above a base.
            Child(unit, "HealthBarPosition").transform.localPosition = new Vector3(0f, 2f, 0f);
            container.prefabInformations.Add(new UnitPrefabInformation
            {
                unitID = id,
                unitPrefab = unit,
                unitImage = Tex("unitImage" + id, 101, 114),
                unitBWImage = Tex("unitBWImage" + id, 101, 114),
                unitSilhouette = Tex("unitSilhouette" + id, 101, 114)
            });
        }

        foreach (Vector3 position in new[] { PlayerBase, OrcBase })
        {
            // Both the name and enemyBase come from the comparison with OrcBase. PlayerBase yields
            // "PlayerBase" and false; OrcBase yields "OrcBase" and true. Both objects share the
            // CombatBase tag.
            BaseScript combatBase = Add<BaseScript>(position == OrcBase ? "OrcBase" : "PlayerBase", "CombatBase");
            combatBase.enemyBase = position == OrcBase;
            combatBase.transform.position = position;
            // Bases have no collider, so this renderer is what lets Program.Screen list each base
            // as a drawn top-level object.
            combatBase.gameObject.AddComponent<MeshRenderer>();
            Child(combatBase.gameObject, "HealthBarPosition").transform.localPosition = new Vector3(0f, 4f, 0f);
        }

        Add<LoadingScreenScript>("LoadingScreen", "LoadingScreen").background = Tex("background", 600, 300);
        // The confirmation dialog starts hidden, as in the village.
        AreYouSureScript areYouSure = Add<AreYouSureScript>("AreYouSureScript", "AreYouSureScript");
        areYouSure.display = false;
        areYouSure.skin = Skin("skin");
        areYouSure.yesButtonTexture = Tex("yesButtonTexture", 150, 90);
        areYouSure.noButtonTexture = Tex("noButtonTexture", 150, 90);
        Add<UrlReader>("UrlReader", "UrlReader");
        // Hidden (ultimateHide by default): it takes the quest events the battle sends and saves them.
        Add<QuestSystem>("QuestSystem").closeTexture = Tex("closeTexture", 64, 64);
        // The default OK button width of 160 applies here; the village passes 200.
        AddTutorialLink();
    }
}
