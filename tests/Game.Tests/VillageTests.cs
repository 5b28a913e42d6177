/*
 * End-to-end checks of the village scene, driven through the Play harness. Each test feeds clicks,
 * drags and key presses as text commands. It then asserts on drawn captions, account resources,
 * the saved building table and scene objects. The helpers build the common path: Buy, then Place,
 * then waiting on the wall clock until construction ends, which Built wraps. Click and Tap take
 * positions that OnScreen has turned into top-left screen coordinates. Game state such as Account,
 * Buildings and GlobalUIManager is static, so every test that touches the scene calls a Play start
 * method before acting, and most end by asserting that Engine recorded no exceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VillageTests
{
    static void Click(Vector2 p)
    {
        // Formatting with the invariant culture keeps a dot as the decimal separator in the
        // command text, whatever the machine's locale.
        Play.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
    }

    // An action bar tile, by its caption; the bar slides in first.
    static void Tile(string caption)
    {
        // Clicking a tile while the bar still slides could miss it, so this waits until no bar
        // button is animating and the caption is drawn. The limit is 90, and the caption goes into
        // the timeout message.
        Play.Until(() => GlobalUIManager.actionBarScript.buttons.TrueForAll(t => !t.currentlyInAnimation) && Play.Drawn(caption) != null, 90, "tile " + caption);
        Play.Click(caption);
        Play.Frames(10);
    }

    // Taps a building where it stands on screen.
    static void Tap(HouseScript house)
    {
        Click(OnScreen(house.transform.position));
        Play.Frames(10);
    }

    static HouseScript House(string name)
    {
        // Of several buildings sharing a name, Last takes the final one in the order
        // FindGameObjectsWithTag returns them. If nothing matches, it throws
        // InvalidOperationException, which fails the test.
        return GameObject.FindGameObjectsWithTag("VillageBuilding").Select(g => g.GetComponent<HouseScript>()).Last(h => h.name == name);
    }

    // Market, a category, a building, BUILD: the building waits on the grid to be placed.
    static void Buy(string category, string building)
    {
        Tile("Market");
        Play.Click(category);
        Play.Frames(10);
        Play.Click(building);
        Play.Frames(40);
        Play.Click("BUILD");
        Play.Frames(10);
    }

    /// <summary>
    /// Read from the account on every access, so a value taken before an action is not updated
    /// afterwards.
    /// </summary>
    static int Gold { get { return Account.GetResourceAmount(ResourceReward.ResourceType.Currency); } }

    static Vector2 OnScreen(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Unity's screen space puts y = 0 at the bottom, while the GUI and the click commands
        // measure from the top. For example, on the default 768-high screen, screen y 100 becomes
        // 668.
        return new Vector2(p.x, Screen.height - p.y);
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        // Same invariant formatting as Click, so fractional coordinates survive any locale.
        Play.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
    }

    // Frames paced to the wall clock (the game's timers read it) until the condition holds.
    static void WaitUntil(System.Func<bool> condition, float seconds, string what)
    {
        // The counter adds up the requested waits rather than measuring real time, so a 10 s limit
        // allows about a hundred 0.1 s waits. The condition is checked before the limit, so
        // success on the last poll still passes.
        for (float waited = 0f; !condition(); waited += 0.1f)
        {
            // The timeout message carries Play.Screen() so a failure shows what was on screen.
            if (waited > seconds) throw new System.TimeoutException(what + " not reached\n" + Play.Screen());
            Play.Wait(0.1f);
        }
    }

    // Accepts the placement once the camera has come to rest on the building.
    static void Place() { Play.Frames(20); Play.ClickTexture("validSign"); Play.Frames(10); }

    // Bought, placed and built (the data's build times are a few seconds of the wall clock).
    static HouseScript Built(string category, string building)
    {
        Buy(category, building);
        Place();
        // Looked up after placement, so the building returned is the one standing on the grid.
        HouseScript house = House(building);
        // The 10 s limit holds only while the data's build time stays short.
        WaitUntil(() => !house.inConstruction, 10f, building + " built");
        // These frames let the game finish the work that follows construction before callers
        // assert on state, units or walkers.
        Play.Frames(40);
        return house;
    }

    [Fact]
    public void NewPlayerGetsTheStartingVillageGoldDiamondsAndTheTutorial()
    {
        Play.StartVillage();
        // Waits on the wall clock so the starting UI has appeared before anything is read.
        Play.Wait(2.5f);

        // The starting 2000 gold, 5 diamonds and the tutorial's CONTINUE button must all be drawn.
        Assert.NotNull(Play.Drawn("2000"));
        Assert.NotNull(Play.Drawn("5"));
        Assert.NotNull(Play.Drawn("CONTINUE"));
        Assert.Equal(TutorialState.TUTORIAL_START, TutorialAgent.state);
        string[] names = GameObject.FindGameObjectsWithTag("VillageBuilding").Select(g => g.GetComponent<HouseScript>().name).ToArray();
        // Assert.Single with a value requires exactly one Mill among the building names.
        Assert.Single(names, "Mill");
        Assert.Equal(9, names.Count(n => n == "Road"));
        Assert.Contains("Tree", names);
        string save = Application.persistentDataPath;
        // Each save may exist only in its encrypted .xml.enc form: no plain .xml file may remain,
        // and the building name must not appear in clear in the encrypted text.
        foreach (string file in new[] { "accountInformation", "serverBuildingTable", "armyInformation", "tutorialSave" })
        {
            Assert.False(File.Exists(Path.Combine(save, file + ".xml")));
            Assert.DoesNotContain("Mill", File.ReadAllText(Path.Combine(save, file + ".xml.enc")));
        }
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RestartKeepsGoldBuildingsAndTutorialStep()
    {
        Play.StartVillage();
        Play.Admin("Skip tutorial");
        Play.Admin("Add coins 1k");
        // Captured as (name, x, y) tuples so that the reloaded table can be compared element by
        // element, in order.
        var before = Buildings.BuildingTable.Select(b => (b.buildingName, b.locationx, b.locationy)).ToList();

        Play.StartVillage(keepSave: true);

        // The starting 2000 plus the 1000 added before the restart gives 3000.
        Assert.Equal(3000, Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
        Assert.Equal(TutorialState.TUTORIAL_FINISHED, TutorialAgent.state);
        Assert.NotNull(Play.Drawn("My Pets"));
        Assert.Equal(before, Buildings.BuildingTable.Select(b => (b.buildingName, b.locationx, b.locationy)).ToList());
        // Each saved entry must have exactly one building object in the reloaded scene.
        Assert.Equal(before.Count, GameObject.FindGameObjectsWithTag("VillageBuilding").Length);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MarketShowsCategoriesBuildingsAndTheFirstReasonABuildingIsBlocked()
    {
        Play.StartFinished();
        Tile("Market");
        Assert.NotNull(Play.Drawn("PET HOUSES"));
        Assert.NotNull(Play.Drawn("DECORATION"));
        Play.Click("RESOURCE");
        Play.Frames(10);
        Assert.NotNull(Play.Drawn("Farm"));
        // The Mill must not be offered in the RESOURCE list, while a locked building shows its
        // first unmet requirement.
        Assert.Null(Play.Drawn("Mill"));
        Assert.NotNull(Play.Drawn("Level 4 required"));
        Play.Click("Mine");
        Play.Frames(40);
        Assert.NotNull(Play.Drawn("Your level is not high enough"));
        // A blocked building's window must draw no buy button.
        Assert.Null(GUI.Drawn.FirstOrDefault(e => e.texture == "buyButtonTexture"));
        Assert.Empty(Engine.exceptions);
    }

    // A screen whose shape has no asset set of its own (1024x600) gets the nearest one.
    [Fact]
    public void TheMarketOpensOnAScreenOfAnotherShape()
    {
        // The height is set before the start, so the scene lays out at 1024x600. The finally block
        // restores 768 because Screen is static and later tests expect the default shape.
        Screen.height = 600;
        try
        {
            Play.StartFinished();
            Tile("Market");
            Assert.NotNull(Play.Drawn("PET HOUSES"));
            Assert.Empty(Engine.exceptions);
        }
        finally { Screen.height = 768; }
    }

    [Fact]
    public void PlacingABoughtBuildingChargesItsCostAndSavesItInConstruction()
    {
        Play.StartFinished();
        Buy("RESOURCE", "Farm");
        // Cancelling a placement must neither charge anything nor leave a Farm object behind.
        Play.ClickTexture("deleteSign");
        Play.Frames(10);
        Assert.Equal(2000, Gold);
        Assert.Empty(GameObject.FindGameObjectsWithTag("VillageBuilding").Where(g => g.name == "Farm"));

        Buy("RESOURCE", "Farm");
        Place();
        // 2000 - 1800 shows that the Farm costs 200, charged when the placement is accepted and
        // not at BUILD.
        Assert.Equal(1800, Gold);
        ServerBuildingEntry farm = Buildings.BuildingTable.Single(b => b.buildingName == "Farm");
        // The saved entry stores its state as a byte, so the enum is cast to compare.
        Assert.Equal((byte)BuildingState.InConstruction, farm.state);
        var houses = GlobalUIManager.microVillageUI.houses;
        // After a cancelled and a completed placement, the UI's house list must hold no duplicate
        // entries.
        Assert.Equal(houses.Count, houses.Distinct().Count());
        Assert.NotNull(GameObject.FindWithTag("ConstructionSite"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void FinishedPetHouseIsReadyAndFullOfPets()
    {
        Play.StartFinished();
        HouseScript basket = Built("PET HOUSES", "Cat Basket");
        Assert.Equal(BuildingState.Ready, basket.state);
        // Right after construction, the basket must hold 6 units under its ID.
        Assert.Equal(6, PlayerArmyInformation.GetUnitsInBuilding((int)basket.ID));
        Assert.Null(GameObject.FindWithTag("ConstructionSite"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CollectTileAddsTheGoldTheMillMadeAndRestartsItsTimer()
    {
        Play.StartFinished();
        // 4.5 s of wall clock lets the Mill produce gold, of which at least 2 is expected.
        Play.Wait(4.5f);
        HouseScript mill = House("Mill");
        Tap(mill);
        // Read before Collect, because collecting resets the Mill's amount to 0.
        int made = mill.GetCollectedCurrency();
        Assert.True(made >= 2, "made " + made);
        Tile("Collect");
        // Gold must rise by exactly the amount the Mill had made.
        Assert.Equal(2000 + made, Gold);
        Assert.Equal(0, mill.GetCollectedCurrency());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TappingABuildingShowsItsBarAndTappingTheGroundTheNeutralBar()
    {
        Play.StartFinished();
        Tap(House("Mill"));
        Play.Frames(40);
        Assert.NotNull(Play.Drawn("Collect"));
        Assert.NotNull(Play.Drawn("Mill"));
        MicroTestGrid grid = GameObject.FindWithTag("MicroGrid").GetComponent<MicroTestGrid>();
        // Square (17, 15) has no building in the starting village (the move test drops the Mill
        // there), so clicking it selects only the ground.
        Click(OnScreen(grid.GridToWorld(17, 15)));
        Play.Frames(60);
        Assert.Null(Play.Drawn("Collect"));
        Assert.NotNull(Play.Drawn("My Pets"));
        Assert.NotNull(Play.Drawn("Market"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TrainingPaysPerPetAndAddsThemWhenTheCycleEndsButNotPastTheHouse()
    {
        Play.StartFinished();
        HouseScript basket = Built("PET HOUSES", "Cat Basket");
        Tap(basket);
        // After the build and this tile, 1700 of the starting 2000 gold must remain.
        Tile("Full");
        Assert.Equal(1700, Gold);

        // The third argument is a count change, so -2 leaves 4 of the 6 cats.
        PlayerArmyInformation.AddUnits(1, (int)basket.ID, -2);  // two cats lost in a battle
        // The tile captioned 20 pays one unit cost, so 1700 - 20 = 1680. When the cycle ends, 4 +
        // 1 = 5 pets must be in the basket.
        Tile("20");
        Assert.Equal(1680, Gold);
        Assert.Equal(BuildingState.InCycle, basket.state);
        WaitUntil(() => basket.state == BuildingState.Ready, 10f, "training");
        Assert.Equal(5, PlayerArmyInformation.GetUnitsInBuilding((int)basket.ID));
        Assert.Empty(Engine.exceptions);
    }

    // The tutorial quest's goals, asking for two of each building, so that each count shows.
    static System.Collections.Generic.List<QuestGoal> TwoOfEachGoals()
    {
        // Single throws unless exactly one active quest has id 5.
        var goals = QuestComInterface.questSystem.activeQuests.Single(q => q.id == 5).goals;
        // The goal objects are changed in place inside the quest system's own list. Later tracking
        // updates therefore show through the list returned here.
        goals.ForEach(g => g.amount = 2);
        return goals;
    }

    // Speeds up the selected building from the action bar: the window says what is in progress, and one diamond pays.
    static void SpeedUpForADiamond(string inProgress)
    {
        Play.ClickTexture("actionBarSpeedUp");
        Play.Frames(10);
        Assert.NotNull(Play.Drawn(inProgress));
        Play.Click("FINISH NOW FOR");
        Play.Frames(10);
        // 5 starting diamonds minus the one paid leaves 4. The check relies on the account having
        // started with 5.
        Assert.Equal(4, Account.GetResourceAmount(ResourceReward.ResourceType.Premium));
    }

    [Fact]
    public void SpeedUpPaysADiamondAndFinishesTheConstructionNow()
    {
        Play.StartFinished();
        var goals = TwoOfEachGoals();
        Buy("RESOURCE", "Farm");
        Place();
        HouseScript farm = House("Farm");
        Tap(farm);
        Play.Frames(40);
        SpeedUpForADiamond("BUILDING IN PROGRESS");
        Assert.Equal(BuildingState.Ready, farm.state);
        // Speeding up must also clear the UI's construction flag, not just the building's state.
        Assert.False(GlobalUIManager.microVillageUI.houseInconstruction);
        // The sped-up Farm counts once toward the first goal.
        Assert.Equal(1, goals[0].tracking);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SpeedingUpATrainingFinishesItAndCountsNoBuildingForTheQuests()
    {
        Play.StartFinished();
        var goals = TwoOfEachGoals();
        HouseScript basket = Built("PET HOUSES", "Cat Basket");
        // The finished basket has already counted once for the second goal.
        Assert.Equal(1, goals[1].tracking);
        PlayerArmyInformation.AddUnits(1, (int)basket.ID, -1);
        Tap(basket);
        Tile("20");
        SpeedUpForADiamond("TRAINING IN PROGRESS");
        Assert.Equal(BuildingState.Ready, basket.state);
        // Still 1 after the training is sped up: finishing a training must not count as another
        // building.
        Assert.Equal(1, goals[1].tracking);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MovedBuildingIsSavedAtItsNewPlaceAndEscapePutsItBack()
    {
        Play.StartFinished();
        HouseScript mill = House("Mill");
        MicroTestGrid grid = GameObject.FindWithTag("MicroGrid").GetComponent<MicroTestGrid>();
        Tap(mill);
        Tile("Move");
        Play.Frames(10);
        // The drop aims at (17.5, 15.5), and the saved location (17, 15) shows which square that
        // resolves to.
        Drag(OnScreen(mill.transform.position), OnScreen(grid.GridToWorld(new Vector2(17.5f, 15.5f))));
        Place();
        ServerBuildingEntry entry;
        Buildings.GetBuilding(mill.ID, out entry);
        Assert.Equal((17, 15), (entry.locationx, entry.locationy));
        // At its new place the Mill also reserves (18, 16), and (14, 18) must be free.
        Assert.True(grid.IsAnyOfTheseSquaresReserved(new[] { new Vector2(18, 16) }));
        Assert.False(grid.IsAnyOfTheseSquaresReserved(new[] { new Vector2(14, 18) }));

        Tile("Move");
        Drag(OnScreen(mill.transform.position), OnScreen(grid.GridToWorld(new Vector2(19.5f, 15.5f))));
        // Escape during a second move must cancel it: the saved location and the Mill's grid
        // position both stay at (17, 15).
        Play.Run("key Escape");
        Play.Frames(10);
        Buildings.GetBuilding(mill.ID, out entry);
        Assert.Equal((17, 15), (entry.locationx, entry.locationy));
        Assert.Equal(new Vector2(17, 15), mill.gridPosition);
        // Cancelling must not add the Mill to the UI's house list a second time.
        Assert.Equal(GlobalUIManager.microVillageUI.houses.Count, GlobalUIManager.microVillageUI.houses.Distinct().Count());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RemovalCostsGoldTakesItsTimeAndOnlyOneRunsAtATime()
    {
        Play.StartFinished();
        HouseScript mill = House("Mill");
        Tap(mill);
        Tile("Remove");
        Play.Click("YES");
        // Starting the removal costs 100 (2000 - 1900) and puts the Mill in the Removing state.
        Assert.Equal(1900, Gold);
        Assert.Equal(BuildingState.Removing, mill.state);
        Tap(House("Tree"));
        Tile("Remove");
        // A second removal while one runs is refused with this message.
        Assert.NotNull(Play.Drawn("You can build or remove only one thing at a time."));
        Play.Click("OK");
        // Unity's overloaded == makes a destroyed object compare equal to null, which is how the
        // end of the removal is seen.
        WaitUntil(() => mill == null, 10f, "removal");
        Assert.DoesNotContain(Buildings.BuildingTable, b => b.buildingName == "Mill");
        // No refund when the removal completes.
        Assert.Equal(1900, Gold);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RemovingABuildingInConstructionRemovesItAndNotTheOneSelectedSince()
    {
        Play.StartFinished();
        Buy("RESOURCE", "Farm");
        Place();
        // Every Buy is followed by a Place, so no placement is left pending.
        Buy("DECORATION", "Road");  // placing a road lets a removal start while the farm is built
        Place();
        Play.ClickTexture("deleteSign");
        HouseScript farm = House("Farm");
        Tap(farm);
        Tile("Remove");
        Play.Click("YES");
        HouseScript mill = House("Mill");
        // The Mill is selected after the Farm's removal has begun. The removal that finishes must
        // still take the Farm, not the building selected at that moment.
        Tap(mill);
        WaitUntil(() => farm == null, 10f, "removal");
        Play.Frames(5);
        // Unity's != null holds only while the object has not been destroyed.
        Assert.True(mill != null);
        Assert.Contains(Buildings.BuildingTable, b => b.buildingName == "Mill");
        Assert.DoesNotContain(Buildings.BuildingTable, b => b.buildingName == "Farm");
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void NeighbouringRoadsGetFillersAndADecorationCannotStandOnARoad()
    {
        Play.StartFinished();
        // Counts filler pieces by their prefab name with Unity's "(Clone)" suffix for instantiated
        // objects.
        int Fillers() => Engine.SceneObjects().Count(g => g.name == "Road A(Clone)");
        // The starting village's roads produce 8 fillers; the road added at (21, 17) should bring
        // the count to 9 after the reload.
        Assert.Equal(8, Fillers());
        MicroTestGrid grid = GameObject.FindWithTag("MicroGrid").GetComponent<MicroTestGrid>();
        Buy("DECORATION", "Road");
        Drag(OnScreen(House("Road").transform.position), OnScreen(grid.GridToWorld(21, 17)));
        Place();
        Play.ClickTexture("deleteSign");
        Buy("DECORATION", "Tree");
        Drag(OnScreen(House("Tree").transform.position), OnScreen(grid.GridToWorld(21, 17)));
        // No validSign means the Tree cannot be accepted on the road square.
        Assert.Null(GUI.Drawn.FirstOrDefault(e => e.texture == "validSign"));
        Color tint = House("Tree").GetComponentInChildren<Renderer>().material.color;
        // The Tree's material is tinted more red than green while it stands on an invalid spot.
        Assert.True(tint.r > tint.g, "tint " + tint);

        // The reload rebuilds the fillers from the saved roads.
        Play.StartVillage(keepSave: true);
        Assert.Equal(9, Fillers());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void APetWalksFromItsHouseAndDancesWhenTapped()
    {
        Play.StartFinished();
        Built("PET HOUSES", "Cat Basket");
        // Single requires exactly one walker in the scene, the cat from the new basket.
        GameObject cat = Engine.SceneObjects().Single(g => g.GetComponent<VillageWalker>() != null);
        Vector3 start = cat.transform.position;
        // After 60 frames the cat must have left its starting point.
        Play.Frames(60);
        Assert.NotEqual(start, cat.transform.position);
        Click(OnScreen(cat.transform.position));
        Assert.Contains("[sound] VoiceTurtleSpawn", Debug.lines);
        Assert.True(cat.animation.IsPlaying("idle"));

        // Hemmed in on every side, a tapped pet goes to sleep, under one sleep particle however often tapped.
        MicroTestGrid grid = GameObject.FindWithTag("MicroGrid").GetComponent<MicroTestGrid>();
        // Every square from 21 to 27 on both axes is reserved, so the cat on square (24, 24) has
        // no free square anywhere around it.
        cat.transform.position = grid.GridToWorld(24, 24);
        var around = new System.Collections.Generic.List<Vector2>();
        for (int x = 21; x <= 27; x++)
            for (int y = 21; y <= 27; y++) around.Add(new Vector2(x, y));
        grid.ReserveSquares(around);
        // Two taps check that a second tap does not add a second sleep particle.
        Click(OnScreen(cat.transform.position));
        Click(OnScreen(cat.transform.position));
        Assert.Single(Engine.SceneObjects(), g => g.name == "sleepParticle(Clone)");
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void InfoShowsAPetHouseUnitCostAndCapacity()
    {
        Play.StartFinished();
        Tap(Built("PET HOUSES", "Cat Basket"));
        Tile("Info");
        Assert.NotNull(Play.Drawn("unit cost"));
        // The captions give the unit cost of 20 and the capacity of 6.
        Assert.NotNull(Play.Drawn("20"));
        Assert.NotNull(Play.Drawn("6"));
        Assert.NotNull(Play.Drawn("Home of the Mage Cats."));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheInfoWindowsTimeKeepsWholeDaysAsHours()
    {
        // 90065 s = 25 × 3600 + 60 + 5, so a whole day stays as 25 hours instead of being shown as
        // days.
        Assert.Equal("25 h 1 min 5 s", BuildingInfoWindow.GetTimeFormat(90065));
    }

    [Fact]
    public void AHotBarButtonAnswersATapWhereItIsDrawn()
    {
        Play.Start();
        HotBarButton button = new HotBarButton();
        button.SetPosition(new Rect(100, 50, 64, 64));
        // (130, 80) lies inside the button's rect, x 100 to 164 and y 50 to 114. (894, 80) lies
        // outside it.
        Play.Run("click 130 80");
        Assert.True(button.CheckForClick());
        Play.Run("click 894 80");
        Assert.False(button.CheckForClick());
    }

    [Fact]
    public void ArmyWindowCountsPetsAgainstTheirHousesAndHoldsTheCamera()
    {
        Play.StartFinished();
        HouseScript basket = Built("PET HOUSES", "Cat Basket");
        // 6 - 2 leaves 4 cats, which the army window must show against the basket's capacity as
        // 4/6.
        PlayerArmyInformation.AddUnits(1, (int)basket.ID, -2);
        Tap(basket);
        Tile("Close");
        Tile("My Pets");
        Assert.NotNull(Play.Drawn("4/6"));
        Vector3 target = GlobalUIManager.camera.desiredTarget;
        // A drag while the window is open must not move the camera's target.
        Drag(new Vector2(50, 300), new Vector2(150, 400));
        Assert.Equal(target, GlobalUIManager.camera.desiredTarget);
        Play.Click("CLOSE");
        Assert.False(GlobalUIManager.globalArmyWindow.visible);
        Assert.Empty(Engine.exceptions);
    }
}
