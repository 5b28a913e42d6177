/*
 * Plays the world map and the battle through the Play harness: the helpers chain as Village, then
 * Map, then a tap on a level and START COMBAT inside Battle, and each test asserts on state read
 * back from the scene. Framework, CombatUI, Units and Base look their objects up by tag or
 * component on every use, so after a scene load they return the new scene's objects. Time is
 * counted at 30 frames a second, which FightUntil uses to turn seconds into frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The world map and the battle, played from the village: Fight → map → level → START.
public class MapCombatTests
{
    // Boots into the village, skips the tutorial from the editor menu and gives the army its pets.
    static void Village(int cats = 0, int dogs = 0)
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        Play.Click("Admin Menu");
        Play.Frames(10);
        Play.Click("Skip tutorial");
        // Unit id 1 is the cat and 2 the dog, as the undo test's counts show: with five of each,
        // buying a dog and a cat, undoing the cat and pressing GO leaves 5 and 4.
        PlayerArmyInformation.AddUnits(1, 0, cats);
        PlayerArmyInformation.AddUnits(2, 0, dogs);
    }

    static void Map()
    {
        Play.Frames(30);
        Play.Click("Fight");
        Play.UntilScene("NewerWorldMapScene");
    }

    static void Tap(Vector3 world)
    {
        // Screen points count y from the bottom and the click's y from the top, so y is flipped:
        // with a screen height of 768, a point at y 100 is clicked at 668. The invariant format
        // keeps a dot as the decimal mark whatever the culture.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Play.Run(FormattableString.Invariant($"click {p.x} {Screen.height - p.y}"));
    }

    static void Battle(int level, int cats = 0, int dogs = 0)
    {
        Village(cats, dogs);
        Map();
        Tap(Scenes.MapButtonPosition(level));
        Play.Click("START COMBAT");
        Play.UntilScene("NewCombat");
    }

    static CombatFramework Framework { get { return GameObject.FindGameObjectWithTag("Framework").GetComponent<CombatFramework>(); } }
    static NewCombatUI CombatUI { get { return GameObject.FindGameObjectWithTag("CombatUI").GetComponent<NewCombatUI>(); } }
    static int Gold { get { return Account.GetResourceAmount(ResourceReward.ResourceType.Currency); } }
    /// <summary>
    /// Team 0 is the player's pets and team 1 the orcs, as the battle tests use them.
    /// </summary>
    static UnitScript[] Units(int team) { return Engine.SceneObjects().Select(g => g.GetComponent<UnitScript>()).Where(u => u != null && u.team == team).ToArray(); }
    static BaseScript Base(bool enemy) { return GameObject.FindGameObjectsWithTag("CombatBase").Select(g => g.GetComponent<BaseScript>()).Single(b => b.enemyBase == enemy); }

    // The pet bar's buttons: cat, dog, turtle, bear.
    static void BuyPet(int index) { Play.Run("click " + (265 + 103 * index) + " 655"); }

    // Plays on, pressing GO whenever a wave waits for the player's pets.
    static void FightUntil(Func<bool> done, float seconds)
    {
        // seconds * 30 turns the time into passes, 600 for 20 seconds; each pass either presses
        // GO, when a wave waits for pets and the game is still on, or plays one frame. The loop
        // stops as soon as done is true, and the assert after it fails the test if the limit ran
        // out first.
        for (int i = 0; i < seconds * 30 && !done(); i++)
        {
            if (Framework.displayBuyMenu && !Framework.gameEnded) Play.Click("GO");
            else Play.Frames(1);
        }
        Assert.True(done());
    }

    static string LabelUnder(string texture)
    {
        // Takes the last drawing of that texture, then the last label starting at its x and
        // exactly 2 pixels below its bottom: a texture at y 100 and 50 high is matched with a
        // label at y 152.
        Rect r = GUI.Drawn.Last(e => e.texture == texture).rect;
        return GUI.Drawn.Last(e => e.kind == "Label" && e.rect.x == r.x && e.rect.y == r.y + r.height + 2).text;
    }

    static Texture[] PuppiesNear(int level)
    {
        Vector3 button = Scenes.MapButtonPosition(level);
        // Puppy slots within 2 units of the level's button in x and z, height ignored; their
        // textures tell rescued kittens (puppyIcon) from empty slots (puppySlot).
        return Engine.SceneObjects().Where(g => g.name == "puppySlotPrefab(Clone)" && Mathf.Abs(g.transform.position.x - button.x) < 2f
            && Mathf.Abs(g.transform.position.z - button.z) < 2f).Select(g => g.renderer.material.mainTexture).ToArray();
    }

    [Fact]
    public void MapShowsBeatenPlayableAndLockedLevelsOpensTheBattleInfoAndHomeGoesBack()
    {
        Village();
        // Two levels beaten, level 1 with all three kittens and level 2 with the first only, which
        // the asserts below see as two beaten orcs, three icons near level 1, and one icon with
        // two empty slots near level 2.
        Account.WorldMapPosition = 2;
        Account.SetPuppyStats(1, PuppyState.AllRescued);
        Account.SetPuppyStats(2, PuppyState.FirstPuppy);
        Play.Frames(3);
        Play.Click("OK");
        Map();

        string[] looks = Enumerable.Range(1, 4).Select(level => GameObject.Find("Level " + level).renderer.material.mainTexture)
            .Select(t => t == null ? "playable" : t.name).ToArray();
        Assert.Equal(new[] { "orcBeaten", "orcBeaten", "playable", "orcNotYet" }, looks);
        Assert.Equal(new[] { "puppyIcon", "puppyIcon", "puppyIcon" }, PuppiesNear(1).Select(t => t.name));
        Assert.Equal(new[] { "puppyIcon", "puppySlot", "puppySlot" }, PuppiesNear(2).Select(t => t.name));
        Assert.Empty(PuppiesNear(4));

        // Level 4 lies past the map position and opens nothing, while level 3 opens the battle
        // info and becomes the current level.
        Tap(Scenes.MapButtonPosition(4));
        Assert.Null(Play.Drawn("Battle"));
        Tap(Scenes.MapButtonPosition(3));
        Assert.NotNull(Play.Drawn("Battle"));
        Assert.Equal(3, CombatConfigurations.CurrentLevel);

        Play.ClickTexture("homeButtonTexture");
        Play.UntilScene("NewVillage");
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheExitButtonLeavesTheMapOnce()
    {
        Village();
        Map();
        // Counted before the tap, so cancel sounds from earlier screens do not count.
        int sounds = Debug.lines.Count(l => l == "[sound] UiCancelButton");
        Tap(Scenes.MapButtonPosition(0));
        // The tap's frame runs several GUI passes: the map is left once.
        Assert.Equal(sounds + 1, Debug.lines.Count(l => l == "[sound] UiCancelButton"));
        Play.UntilScene("NewVillage");
    }

    [Fact]
    public void MapScrollsOneScreenAheadAndDarkensItUntilEnoughKittensAreSaved()
    {
        Village();
        Map();
        // A drag 400 pixels to the left, which moves the camera right to the second screen within
        // twenty frames.
        Play.Run("drag 800 300 400 300");
        Play.Frames(20);
        // Assert.Equal compares the floats exactly, so the camera must come to rest on MapScreen2,
        // not merely near it.
        Assert.Equal(Scenes.MapScreen2, Camera.main.transform.position.x);
        Assert.NotNull(Play.Drawn("Kittens Saved"));
        Tap(Scenes.MapButtonPosition(7));
        Assert.Null(Play.Drawn("Battle"));
    }

    [Fact]
    public void BattleInfoSetsOwnPetsAgainstTheOrcsOfAllWavesAndStartLoadsTheCombat()
    {
        Village(cats: 4, dogs: 2);
        Map();
        // Level 1's waves hold unit 4 once each in A, A and B, giving 3 grunts, and unit 3 only in
        // B, giving 1 thrower, as the wave strings in WavesFollowTheLevelsListThenTheTPreset show.
        Tap(Scenes.MapButtonPosition(1));
        // Level 1 sends waves A, A, B: three grunts and one thrower.
        Assert.Equal(new[] { "4", "2", "3", "1" }, new[] { "catTexture", "dogTexture", "gruntTexture", "throwGruntTexture" }.Select(LabelUnder));

        Play.Click("START COMBAT");
        Play.UntilScene("NewCombat");
        Assert.Equal(1, CombatConfigurations.CurrentLevel);
        // The combat id is the one the server answered to startcombat.
        Assert.NotEqual(0, CombatUI.combatID);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void StartWithoutPetsAsksForPetsAndStaysOnTheMap()
    {
        Village();
        Map();
        Tap(Scenes.MapButtonPosition(1));
        Assert.NotNull(Play.Drawn("NO PETS!"));
        Play.Click("START COMBAT");
        Assert.NotNull(Play.Drawn("NOT ENOUGH PETS"));
        Play.Click("OK");
        Play.Frames(30);
        Assert.Null(Play.Drawn("NOT ENOUGH PETS"));
        Assert.Equal("NewerWorldMapScene", Engine.loadedLevel);
    }

    [Fact]
    public void PetsBoughtWithEnergyStandByTheBaseUndoTakesBackTheLastAndGoTakesThemFromTheArmy()
    {
        Battle(1, cats: 5, dogs: 5);
        // The battle starts with 6 energy; the dog costs 3 and the cat 2, leaving 1.
        Assert.Equal(6, Framework.energy);
        BuyPet(1);
        BuyPet(0);
        Assert.Equal(6 - 3 - 2, Framework.energy);
        // Listed in the order bought: the dog (2), then the cat (1).
        Assert.Equal(new[] { 2, 1 }, Units(0).Select(u => u.unitID));
        Assert.All(Units(0), u => Assert.True((u.transform.position - Scenes.PlayerBase).magnitude < 4f));

        // Tapping the base undoes the last pet, the cat, and refunds its 2 energy: 1 + 2 = 3.
        Tap(Scenes.PlayerBase);
        Assert.Equal(1 + 2, Framework.energy);
        Assert.Equal(new[] { 2 }, Units(0).Select(u => u.unitID));

        Play.Click("GO");
        Assert.False(CombatManager.paused);
        // GO takes only the dog still standing from the army: cats stay at 5, dogs drop to 4.
        Assert.Equal(new[] { 5, 4 }, new[] { 1, 2 }.Select(PlayerArmyInformation.GetUnitAmount));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void OrcWavesFromTheLevelFightThePetsUntilTheOrcBaseFalls()
    {
        Battle(1, cats: 6);
        // Wave A: one grunt (unitID 4) by the orcs' base.
        UnitScript grunt = Assert.Single(Units(1));
        Assert.Equal("Unit 4(Clone)", grunt.name);
        Assert.True((grunt.transform.position - Scenes.OrcBase).magnitude < 3f);

        BuyPet(0);
        BuyPet(0);
        BuyPet(0);
        Play.Click("GO");
        FightUntil(() => grunt == null, 20f);
        Assert.Equal(4, Assert.Single(CombatUI.killedEnemies).unitID);

        FightUntil(() => Framework.gameEnded, 60f);
        Assert.True(Framework.playerWon);
        Assert.True(Base(true).health <= 0);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AWaveOfMoreThanSevenOrcsStandsInRowsOfSevenCentredOnTheirBase()
    {
        Battle(1, cats: 1);
        UnitScript grunt = Assert.Single(Units(1));
        // The second wave is H: thirteen orcs, a row of seven and a row of six.
        CombatConfigurations.CurrentCombatInfo.inputWaves = "A,H";
        Play.Click("GO");
        // Filling the wave timer makes the next wave, H, come on the following frame.
        Framework.waveTimer = Framework.waveTime;
        Play.Frames(1);
        UnitScript[] wave = Units(1).Where(u => u != grunt).ToArray();
        Assert.Equal(13, wave.Length);
        // 4.5 bounds how far the wider row of seven may reach to either side of the base.
        Assert.All(wave, u => Assert.True(Mathf.Abs(u.transform.position.x - Scenes.OrcBase.x) <= 4.5f));
    }

    [Fact]
    public void AStepEasesBackToItsPlaceWithinThePulse()
    {
        Play.StartVillage();
        PositionInterpolation step = new GameObject("step").AddComponent<PositionInterpolation>();
        step.MovePosition(Vector3.zero, Program.FrameTime, 500f);
        step.MovePosition(new Vector3(1f, 0f, 0f), Program.FrameTime, 500f);
        Play.Frames(3);
        Assert.True(step.transform.localPosition.x < -0.5f);
        // Half a second is 15 frames.
        Play.Frames(15);
        // Assert.Equal uses Vector3.Equals, which is exact, so the step must land exactly on zero,
        // not merely within the 1e-5 of ==.
        Assert.Equal(Vector3.zero, step.transform.localPosition);
    }

    [Fact]
    public void TappingNearAStarAddsItsEnergy()
    {
        Battle(1, cats: 6);
        BuyPet(0);
        BuyPet(0);
        BuyPet(0);
        Play.Click("GO");
        // Grunts leave half a star each: the second one killed drops it.
        FightUntil(() => GameObject.FindGameObjectWithTag("CombatStar") != null, 30f);
        GameObject star = GameObject.FindGameObjectWithTag("CombatStar");
        Assert.NotNull(GUI.Drawn.FirstOrDefault(e => e.texture == "starTexture" && e.rect.y < 500));
        int energy = Framework.energy;
        // The tap lands one unit to the right of the star, still near enough to collect it for 1
        // energy.
        Tap(star.transform.position + new Vector3(1f, 0f, 0f));
        Assert.Equal(energy + 1, Framework.energy);
        Play.Until(() => star == null, 60, "star flown home");
    }

    [Fact]
    public void GivingUpAsksFirstAndYesLosesTheBattleWithTheRefund()
    {
        Battle(1, cats: 2);
        // Asked while the pets are chosen, NO leaves the battle waiting for GO: no wave comes early.
        Play.ClickTexture("forfeitTexture");
        Play.Click("NO");
        Play.Frames(2);
        Assert.True(CombatManager.paused);
        Assert.Equal(1, Framework.waveCount);
        BuyPet(0);
        BuyPet(0);
        Play.Click("GO");
        Play.ClickTexture("forfeitTexture");
        Assert.NotNull(Play.Drawn("Do you really want to give up?"));
        Assert.True(CombatManager.paused);
        Play.Click("NO");
        Assert.False(CombatManager.paused);
        Assert.False(Framework.gameEnded);

        Play.Run("key Escape");
        Play.Click("YES");
        Play.Frames(2);
        Assert.True(Framework.gameEnded);
        Assert.False(Framework.playerWon);
        Assert.NotNull(Play.Drawn("YOU LOST!"));
        // Two cats sent: their training cost of 20 each back at the level's rate of 0.5.
        Assert.Equal(2000 + 20, Gold);
        Play.Click("BACK TO VILLAGE");
        Play.UntilScene("NewVillage");
        Assert.Equal(0, Account.WorldMapPosition);
        // Logged once, as a loss: a second log would count a loss streak.
        Assert.Equal(-1, PlayerPrefs.GetInt("LastBattleOutcome"));
        Assert.Equal(0, PlayerPrefs.GetInt(FlurryAgent.TAG_LOSSSTREAK));
    }

    [Fact]
    public void WinningPaysRewardAndRefundSavesKittensAndAdvancesTheMap()
    {
        Battle(1, cats: 6);
        BuyPet(0);
        BuyPet(0);
        BuyPet(0);
        Play.Click("GO");
        FightUntil(() => Framework.gameEnded, 60f);
        Play.Frames(2);
        Assert.NotNull(Play.Drawn("KITTENS SAVED:"));
        // 180 is the level's 150 plus a refund of 3 × 20 × 0.5 = 30, the same sum added to the
        // 2000 gold below.
        Assert.NotNull(Play.Drawn("180"));
        Assert.Equal(2000 + 150 + 3 * 20 / 2, Gold);
        // Won by the third wave: all three kittens.
        Assert.Equal(PuppyState.AllRescued, Account.GetPuppyStats(1));

        Play.Click("BACK TO VILLAGE");
        Play.UntilScene("NewVillage");
        Assert.Equal(1, Account.WorldMapPosition);
        Assert.NotNull(Play.Drawn("You reached level 2!"));
        Play.Click("OK");
        Assert.NotNull(Play.Drawn("2180"));
        Assert.Contains(GUI.Drawn, e => e.text != null && e.text.StartsWith("3 / "));
        Map();
        Assert.Equal("orcBeaten", GameObject.Find("Level 1").renderer.material.mainTexture.name);
        Assert.Equal(new[] { "puppyIcon", "puppyIcon", "puppyIcon" }, PuppiesNear(1).Select(t => t.name));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CombatCameraPansAndZoomsWithinItsLimitsButNotUnderATutorialPopup()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        // The tutorial is left at map selection, so a tutorial popup covers the combat until
        // CONTINUE is clicked.
        TutorialAgent.SetState(TutorialState.SELECT_MAP);
        PlayerArmyInformation.AddUnits(1, 0, 3);
        Map();
        Tap(Scenes.MapButtonPosition(1));
        Play.Click("START COMBAT");
        Play.UntilScene("NewCombat");
        NewCombatCamera view = Camera.main.GetComponent<NewCombatCamera>();
        Vector3 target = view.desiredTarget;
        Play.Run("drag 500 200 500 500");
        Assert.Equal(target, view.desiredTarget);

        Play.Wait(2.1f);
        // The pet bar covers the lower part of CONTINUE.
        Play.Run("click 512 " + (Play.Drawn("CONTINUE").rect.y + 8));
        Play.Run("drag 500 200 500 500");
        Assert.True(view.desiredTarget.z > target.z);
        // Five drags of 450 pixels each push past the limit, where the target stops exactly.
        for (int i = 0; i < 5; i++) Play.Run("drag 500 100 500 550");
        Assert.Equal(view.targetLimits.z, view.desiredTarget.z);

        Input.QueueScroll(1f);
        Play.Frames(2);
        Assert.Equal(view.minDistance, view.desiredDistance);
        Input.QueueScroll(-3f);
        Play.Frames(2);
        Assert.Equal(view.maxDistance, view.desiredDistance);
    }

    [Fact]
    public void EnergyRegrowsOneEachIntervalUpToTheMaxOnlyWhileTheWaveRuns()
    {
        Battle(1, cats: 1);
        Play.Frames(150);
        Assert.Equal(6, Framework.energy);
        Play.Click("GO");
        Play.Frames(125);
        Assert.Equal(6 + 2, Framework.energy);
        FightUntil(() => Framework.displayBuyMenu, 15f);
        Assert.Equal(2, Framework.waveCount);
        Assert.Equal(11, Framework.energy);
    }

    [Fact]
    public void WavesFollowTheLevelsListThenTheTPreset()
    {
        Village();
        // Level 1 lists three waves, A, A and B, so index 3 falls past the list to the T preset;
        // each entry reads unitIDxAmount, so A is one unit 4 and T is one unit 3, two of unit 4
        // and one of unit 7.
        CombatConfigurations.SetCurrentLevel(1);
        string[] waves = Enumerable.Range(0, 4).Select(i => string.Join(",", CombatConfigurations.GetWave(i).Select(u => u.unitID + "x" + u.unitAmount))).ToArray();
        Assert.Equal(new[] { "3x0,4x1,7x0", "3x0,4x1,7x0", "3x1,4x1,7x0", "3x1,4x2,7x1" }, waves);
    }

    [Fact]
    public void HitsTakeTheirDamageAndAtZeroTheOrcDiesAndCountsItsKill()
    {
        Battle(1, cats: 1);
        UnitScript grunt = Assert.Single(Units(1));
        // The grunt starts at 50 health: 20 leaves 30, and the next 30 reaches 0.
        grunt.ReceiveDamage(20f);
        Assert.Equal(50f - 20f, grunt.health);
        grunt.ReceiveDamage(30f);
        // A second hit in the same frame, before the dead grunt is gone, kills it no more.
        grunt.ReceiveDamage(30f);
        // The kill takes effect at once: the orc list is empty, half a star's energy is counted
        // and one kill is recorded, though the object goes only after the next frame.
        Assert.Empty(CombatManager.units[1]);
        Assert.Equal(0.5f, Framework.energySpawnCalculator);
        Assert.Equal(1, Assert.Single(CombatUI.killedEnemies).unitAmount);
        Play.Frames(1);
        Assert.True(grunt == null);
    }

    [Fact]
    public void UndefendedTheBaseFallsToTheOrcsAndTheBattleIsLost()
    {
        Battle(1, cats: 1);
        Play.Click("GO");
        FightUntil(() => Framework.gameEnded, 60f);
        Assert.False(Framework.playerWon);
        Assert.True(Base(false).health <= 0);
        Play.Frames(2);
        Assert.NotNull(Play.Drawn("NO REWARDS GIVEN"));
    }

    [Fact]
    public void KittensFollowTheWaveOfTheWinAndOnlyTheFirstWinPaysTheLevelsGold()
    {
        Battle(1, cats: 1);
        Play.Click("GO");
        // Setting waveCount and zeroing the orc base forces a win in a chosen wave: wave 6 saves
        // one kitten and wave 5 two.
        Framework.waveCount = 6;
        Base(true).health = 0;
        Play.Frames(3);
        Assert.Equal(PuppyState.FirstPuppy, Account.GetPuppyStats(1));
        // No pet was sent, so nothing is refunded: only the level's 150 is added.
        Assert.Equal(2000 + 150, Gold);
        Play.Click("BACK TO VILLAGE");
        Play.UntilScene("NewVillage");

        Map();
        Tap(Scenes.MapButtonPosition(1));
        Play.Click("START COMBAT");
        Play.UntilScene("NewCombat");
        Play.Click("GO");
        Framework.waveCount = 5;
        Base(true).health = 0;
        Play.Frames(3);
        Assert.Equal(PuppyState.TwoSaved, Account.GetPuppyStats(1));
        Assert.Equal(2000 + 150, Gold);
    }

    [Fact]
    public void WithoutTheServerTheBattleShowsTheConnectionErrorAndRefreshClosesIt()
    {
        Battle(1, cats: 3);
        Play.WithoutServer(() =>
        {
            // Inside WithoutServer, the pause message sent to every scene object brings up the
            // connection alert that Refresh closes below.
            ServerCall.SetParameter("Combat1cost", "0");
            Engine.SendToAll("OnApplicationPause", true);
        });
        // Shown for many frames, the alert makes its black backdrop at most once.
        int made = Texture2D.made;
        Play.Frames(30);
        Assert.True(Texture2D.made - made <= 1);
        Play.Click("Refresh");
        Assert.Null(Play.Drawn("Refresh"));
        Assert.Equal("NewCombat", Engine.loadedLevel);
    }
}
