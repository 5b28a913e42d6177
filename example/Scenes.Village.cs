// The "NewVillage" scene's builder.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildVillage()
    {
        // The asset registry and the grid come first: MicroVillageUI.Awake loads the village into them.
        VillageAssetLinker assets = Add<VillageAssetLinker>("VillageAssetLinker", "VillageAssetLinker");
        // Each texture takes its key as its name, so a GUI asset and its placeholder share one
        // string; each key appears once.
        foreach (var (key, w, h) in new[] {
            ("acceptButton", 200, 64), ("ActionBarArmy", 128, 128), ("actionBarSpeedUp", 128, 128), ("ActionCancel", 128, 128),
            ("buildButton", 128, 128), ("clock", 64, 64), ("closeButton", 64, 64), ("coin", 32, 32), ("coinButton", 200, 64),
            ("collect", 128, 128), ("converterRail", 400, 32), ("deleteSign", 80, 80), ("experienceButton", 300, 64),
            ("goldenArrow", 64, 64), ("infoTile", 128, 128), ("levelBackground", 96, 96), ("mapButton", 128, 128),
            ("moreGames", 128, 128), ("moveHouse2", 128, 128), ("newDelete", 128, 128), ("premiumButton", 160, 64),
            ("slider", 64, 64), ("validSign", 80, 80) })
            assets.villageGUIAssets.Add(new VillageGUIAsset { key = key, texture = Tex(key, w, h) });
        // Three particles have a null tag, so Prefab leaves them untagged; only the build and
        // damage particles are tagged.
        foreach (var (key, tag) in new[] { ("buildParticle", "buildParticle"), ("damageParticle", "damageParticle"),
            ("coinParticle", null), ("buildingReady", null), ("sleepParticle", null) })
            assets.villageParticles.Add(new VillageParticle { key = key, prefab = Prefab(key, tag) });
        // Building ids restart at 1 within each type, so only the pair of type and id names a
        // building: three resources, four unit buildings and five decorations. Width and depth
        // give the footprint. The three names starting with "Road" get height 0.1; the rest get 1.
        foreach (var (type, id, name, w, d) in new[] {
            (BuildingType.Resource, 1, "Farm", 2, 2), (BuildingType.Resource, 2, "Mill", 2, 2), (BuildingType.Resource, 3, "Mine", 2, 2),
            (BuildingType.Unit, 1, "Cat Basket", 2, 2), (BuildingType.Unit, 2, "Dog House", 3, 2), (BuildingType.Unit, 3, "Shell House", 2, 2),
            (BuildingType.Unit, 4, "Bear Cave", 3, 3), (BuildingType.Decoration, 1, "Tree", 1, 1), (BuildingType.Decoration, 2, "Bush", 1, 1),
            (BuildingType.Decoration, 3, "Road", 1, 1), (BuildingType.Decoration, 4, "Road Bend", 1, 1), (BuildingType.Decoration, 5, "Road Crossing", 1, 1) })
        {
            // Each building gets both a prefab and a 232 by 232 icon carrying the same type, id
            // and name.
            assets.villagePrefabAssets.Add(new VillagePrefabAsset { buildingType = type, buildingID = id, buildingName = name,
                prefab = House(name, w, d, name.StartsWith("Road") ? 0.1f : 1f) });
            assets.villageIcons.Add(new VillageIcon { type = type, buildingID = id, name = name, texture = Tex(name, 232, 232) });
        }
        // The road filler between two neighbouring roads: a flat piece, no HouseScript.
        GameObject roadFiller = Prefab("Road A");
        // Id 0 keeps the filler clear of the decoration ids 1 to 5. Its mesh child has a renderer
        // but no filter or collider.
        Child(roadFiller, "mesh").AddComponent<MeshRenderer>();
        assets.villagePrefabAssets.Add(new VillagePrefabAsset { buildingType = BuildingType.Decoration, buildingID = 0, buildingName = "Road A", prefab = roadFiller });
        // Icons exist only for ids 1, 2, 5 and 6, which are UnitName's StarterCat, StarterDog,
        // Bear and Turtle.
        foreach (int unitID in new[] { 1, 2, 5, 6 })
            assets.unitIcons.Add(new UnitIcon { unitID = unitID, texture = Tex("Unit" + unitID, 128, 128) });
        foreach (var type in new[] { ResourceReward.ResourceType.Currency, ResourceReward.ResourceType.Premium })
        {
            assets.villageResourceIcons.Add(new VillageResourceIcon { type = type, texture = Tex(type.ToString(), 64, 64) });
            // Each type gets six items, ids 0 to 5, named by the enum name and the id joined
            // together, such as "Premium3". The id alone repeats across the two types.
            for (int id = 0; id < 6; id++)
                assets.currencyItems.Add(new CurrencyItem { id = id, currencyType = type, texture = Tex(type + "" + id, 232, 232) });
        }

        MicroTestGrid grid = Add<MicroTestGrid>("MicroGrid", "MicroGrid");
        grid.gridWidth = 36;  // three 12-cell areas a side (Account's locked areas)
        grid.gridHeight = 36;
        // Both grid parts share the GridPart2 tag.
        grid.gridPartValid = Prefab("gridPartValid", "GridPart2");
        grid.gridPartInvalid = Prefab("gridPartInvalid", "GridPart2");

        // The camera looks down on the middle of the grid.
        GameObject cameraObject = Obj("Main Camera", "MainCamera");
        cameraObject.AddComponent<Camera>();
        // No position is set on this camera object. NewCombatCamera gets a 45-degree tilt and a
        // desired distance of 26, under the maximum of 30, with minDistance left at its default.
        NewCombatCamera camera = cameraObject.AddComponent<NewCombatCamera>();
        camera.desiredDistance = 26f;
        camera.maxDistance = 30f;
        camera.xDegrees = 45f;
        camera.targetLimits = new Vector3(10f, 0f, 10f);

        MicroVillageUI village = Add<MicroVillageUI>("MicroVillageUI", "MicroVillageUI");
        village.skin = Skin("skin");
        village.noConnectionOrc = Tex("noConnectionOrc", 256, 256);
        // The droppable house is 2 by 2 and one high, the same footprint as the Farm.
        village.droppableHouse = House("droppableHouse", 2, 2, 1f);
        village.constructionSitePrefab = Prefab("constructionSitePrefab", "ConstructionSite");
        Child(village.constructionSitePrefab, "scaffold").AddComponent<MeshRenderer>();
        // Walking pets exist only for the cat, dog and bear; no turtle pet prefab is made.
        village.catPrefab = Pet("catPrefab");
        village.dogPrefab = Pet("dogPrefab");
        village.bearPrefab = Pet("bearPrefab");

        // The tutorial's state is loaded before the action bar builds its tiles from it.
        AddTutorialLink(okButtonWidth: 200);

        // The quest row sits high enough for its arrow, which bobs down to 256 below the row's top, to show.
        Vector2 questRow = new Vector2(20f, 480f);
        ActionBarScript actionBar = Add<ActionBarScript>("ActionBarScript", "ActionBarScript");
        actionBar.skin = Skin("skin");
        actionBar.questButton = Tex("questButton", 128, 128);
        // The action bar and the quest system get the same questRow value, so their rows line up.
        // With the arrow's 256 drop, 480 + 256 = 736 stays inside a 768-high screen.
        actionBar.questRowStartPosition = questRow;

        QuestSystem quests = Add<QuestSystem>("QuestSystem", "QuestSystem");
        // Both hide flags are off, so the quest system shows here, unlike the combat scene's,
        // which keeps its defaults.
        quests.ultimateHide = false;
        quests.hideQuestSystem = false;
        quests.skin = Skin("skin");
        quests.questRowStartPosition = questRow;
        quests.closeTexture = Tex("closeTexture", 64, 64);
        quests.exclamationMark = Tex("exclamationMark", 32, 32);
        quests.experienceBarBackgroundTexture = Tex("experienceBarBackgroundTexture", 250, 64);
        quests.levelIconTexture = Tex("levelIconTexture", 64, 64);
        quests.arrow = Tex("arrow");
        quests.upperDock = Tex("upperDock");
        quests.coinTexture = Tex("coinTexture");
        quests.diamondTexture = Tex("diamondTexture");

        PlayerStatsBar stats = Add<PlayerStatsBar>("PlayerStatsBar", "PlayerStatsBar");
        stats.skin = Skin("skin");
        stats.puppyIcon = Tex("puppyIcon", 64, 64);
        stats.barColor = new Color(0.9f, 0.1f, 0.5f, 1f);

        BuildingBuyMenu market = Add<BuildingBuyMenu>("BuildingBuyMenu", "BuildingBuyMenu");
        market.skin = Skin("skin");
        market.assetSets = new List<BuildingBuyMenuAssetSet> { new BuildingBuyMenuAssetSet {
            // This is the only asset set, for a 1024 by 768 layout; 1024 / 768 ≈ 1.33, the aspect
            // given.
            aspectRation = 1.33f, assetScreenWidth = 1024, assetScreenHeight = 768, centerAreaHeight = 500,
            dockTexture = Tex("dockTexture", 512, 60), titleTexture = Tex("titleTexture", 300, 60),
            backgroundTexture = Tex("backgroundTexture"), backgroundOpaqueTexture = Tex("backgroundOpaqueTexture"),
            buildingWindowTexture = Tex("buildingWindowTexture", 290, 420), cancelButtonTexture = Tex("cancelButtonTexture", 64, 64),
            buyButtonTexture = Tex("buyButtonTexture", 256, 80), deniedBuyButtonTexture = Tex("deniedBuyButtonTexture", 256, 80),
            backButtonTexture = Tex("backButtonTexture", 100, 60), homeButtonTexture = Tex("homeButtonTexture", 100, 60),
            coinTexture = Tex("coinTexture", 64, 64), coinResourceTexture = Tex("coinResourceTexture", 200, 50),
            diamondResourceTexture = Tex("diamondResourceTexture", 160, 50) } };

        FinishNow finishNow = Add<FinishNow>("FinishNow", "FinishNow");
        // The finish-now window starts hidden.
        finishNow.display = false;
        finishNow.skin = Skin("skin");
        finishNow.closeTexture = Tex("closeTexture", 64, 64);
        finishNow.acceptButton = Tex("acceptButton", 256, 80);
        finishNow.clock = Tex("clock", 48, 48);
        finishNow.diamond = Tex("diamond", 40, 40);
        // Laid out on the default 591x301 window centred in 1024x768 (216.5, 233.5).
        finishNow.timeRect = new Rect(312f, 380f, 300f, 40f);
        // The clock sits just left of the time text (260 + 48 = 308, 4 short of 312). The window
        // spans x 216.5 to 807.5 and y 233.5 to 534.5, and every rect fits inside it: the
        // diamond's right edge is 636 and its bottom 530. The right text (570 to 600) overlaps the
        // end of the button text (574) and the start of the diamond (596).
        finishNow.clockRect = new Rect(260f, 376f, 48f, 48f);
        finishNow.buttonText = new Rect(394f, 486f, 180f, 48f);
        finishNow.buttonRightText = new Rect(570f, 486f, 30f, 48f);
        finishNow.diamondRect = new Rect(596f, 490f, 40f, 40f);

        AreYouSureScript areYouSure = Add<AreYouSureScript>("AreYouSureScript", "AreYouSureScript");
        // Hidden until called up, as in the combat scene.
        areYouSure.display = false;
        areYouSure.skin = Skin("skin");
        areYouSure.yesButtonTexture = Tex("yesButtonTexture", 150, 90);
        areYouSure.noButtonTexture = Tex("noButtonTexture", 150, 90);

        WantToBuyMore wantMore = Add<WantToBuyMore>("WantToBuyMore", "WantToBuyMore");
        wantMore.skin = Skin("skin");
        wantMore.yes = Tex("yes", 200, 80);
        wantMore.no = Tex("no", 200, 80);
        wantMore.header = Tex("header", 400, 80);

        LevelUpScreen levelUp = Add<LevelUpScreen>("LevelUpScreen", "LevelUpScreen");
        levelUp.guiSkin = Skin("guiSkin");
        levelUp.titleBackground = Tex("titleBackground", 400, 80);
        levelUp.acceptButton = Tex("acceptButton", 200, 64);

        // The army window gets four unit portraits, matching the four unit icons.
        GlobalArmyWindow army = Add<GlobalArmyWindow>("GlobalArmyWindow", "GlobalArmyWindow");
        army.skin = Skin("skin");
        army.titleDockTexture = Tex("titleDockTexture", 400, 80);
        army.cancelButton = Tex("cancelButton", 64, 64);
        army.startCombatButton = Tex("startCombatButton", 256, 80);
        army.catTexture = Tex("catTexture", 128, 128);
        army.dogTexture = Tex("dogTexture", 128, 128);
        army.turtleTexture = Tex("turtleTexture", 128, 128);
        army.bearTexture = Tex("bearTexture", 128, 128);

        BuyCoinsScript buyCoins = Add<BuyCoinsScript>("BuyCoins", "BuyCoins");
        buyCoins.skin = Skin("skin");
        buyCoins.header = Tex("header", 400, 80);
        // The coin and premium buttons differ in size: 195 by 170 against 180 by 180.
        buyCoins.buttonTexture = Tex("buttonTexture", 195, 170);
        BuyPremiumScript buyPremium = Add<BuyPremiumScript>("BuyPremium", "BuyPremium");
        buyPremium.skin = Skin("skin");
        buyPremium.header = Tex("header", 400, 80);
        buyPremium.buttonTexture = Tex("buttonTexture", 180, 180);

        CurrencyConverter converter = Add<CurrencyConverter>("CurrencyConverter", "CurrencyConverter");
        converter.skin = Skin("skin");
        // The slider area runs from x 120 to 520 and from y 378 to 442.
        converter.sliderAreaRectangle = new Rect(120f, 378f, 400f, 64f);

        LoadingScreenScript loadingScreen = Add<LoadingScreenScript>("LoadingScreen", "LoadingScreen");
        loadingScreen.background = Tex("background", 600, 300);

        Add<UrlReader>("UrlReader", "UrlReader");

        MusicButton music = Add<MusicButton>("MusicButton");
        // MusicButton and ChangeLog are added untagged; the button's AudioSource sits on its own
        // object.
        music.gameObject.AddComponent<AudioSource>();
        music.musicOn = Tex("musicOn");
        music.musicOff = Tex("musicOff");
        music.soundOn = Tex("soundOn");
        music.soundOff = Tex("soundOff");

        ChangeLog changeLog = Add<ChangeLog>("ChangeLog");
        changeLog.titleDockTexture = Tex("titleDockTexture", 450, 84);
        changeLog.okButtonTexture = Tex("okButtonTexture", 200, 64);
        changeLog.skin = Skin("skin");
    }

    // A building prefab: HouseScript and a box the size of its footprint, which HouseScript makes tappable.
    static GameObject House(string name, int width, int depth, float height)
    {
        // Every building from this helper shares the VillageBuilding tag, roads included; the road
        // filler is made without it.
        GameObject house = Prefab(name, "VillageBuilding");
        house.AddComponent<HouseScript>();
        GameObject mesh = Child(house, "mesh");
        // Lifting the mesh by half its height puts its base at y = 0. A house of height 1 is
        // centred at 0.5 and spans 0 to 1; a road is centred at 0.05 and spans 0 to 0.1. The scale
        // is the footprint, for example 3 by 1 by 2 for the Dog House.
        mesh.transform.localPosition = new Vector3(0f, height * 0.5f, 0f);
        mesh.transform.localScale = new Vector3(width, height, depth);
        mesh.AddComponent<MeshFilter>();
        mesh.AddComponent<MeshRenderer>();
        return house;
    }

    // A pet that walks the village: its animations and a box to tap.
    static GameObject Pet(string name)
    {
        GameObject pet = Prefab(name);
        pet.AddComponent<VillageWalker>();
        // A centre of 0.25 with a size of 0.5 puts the box from y 0 to 0.5, resting on the ground.
        pet.AddComponent<BoxCollider>().center = new Vector3(0f, 0.25f, 0f);
        pet.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        Animation animation = pet.AddComponent<Animation>();
        // Unlike the combat units' clips, these are left at the default length.
        foreach (string clip in new[] { "idle", "move", "die" }) animation.AddClip(new AnimationClip(), clip);
        return pet;
    }
}
