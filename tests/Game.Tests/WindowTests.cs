/*
 * Checks the game's windows, stats bar, store flow, notifications, audio settings and save
 * migration through the same Play harness. It asserts on drawn captions, debug log lines, account
 * resources and static UI flags. Logged searches Debug.lines for a substring, and Gold and
 * Diamonds read the account on each access. Several tests restart with keepSave to show that a
 * choice, or a window meant to appear once, survives a reload, and most end by asserting that
 * Engine recorded no exceptions.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WindowTests
{
    static bool Logged(string line) { return Debug.lines.Any(l => l.Contains(line)); }
    /// <summary>
    /// Single throws unless exactly one scene object is named MusicButton.
    /// </summary>
    static AudioSource Music { get { return Engine.SceneObjects().Single(g => g.name == "MusicButton").GetComponent<AudioSource>(); } }
    static int Gold { get { return Account.GetResourceAmount(ResourceReward.ResourceType.Currency); } }
    static int Diamonds { get { return Account.GetResourceAmount(ResourceReward.ResourceType.Premium); } }

    [Fact]
    public void TooLittleGoldOffersTheGoldPacks()
    {
        Play.StartFinished();
        // 150 gold is less than the 200 a Farm costs, so BUILD cannot pay.
        Account.SetResource(ResourceReward.ResourceType.Currency, 150);
        Play.Click("Market");
        Play.Click("RESOURCE");
        Play.Click("Farm");
        Play.Frames(40);
        Play.Click("BUILD");
        Play.Frames(5);

        Assert.NotNull(Play.Drawn("Get more!"));
        // Accepting the prompt opens the gold packs; nothing is spent meanwhile.
        Play.ClickTexture("yes");
        Assert.NotNull(Play.Drawn("Gold"));
        Assert.NotNull(Play.Drawn("1000 Gold"));
        Assert.Equal(150, Gold);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void APackAnswersUnpaidAndOnlyAPaidPurchaseCreditsItsAmount()
    {
        Play.StartFinished();
        // Tapping the gold amount in the stats bar opens the packs.
        Play.Click("2000");
        Play.Click("2500 Gold");

        // An unpaid purchase is only logged: no loading screen or window stays open, and gold is
        // unchanged.
        Assert.True(Logged("pvo_gold_2.5k: not paid"));
        Assert.False(GlobalUIManager.loadingScreen.display);
        Assert.False(GlobalUIManager.someWindowIsOn);
        Assert.Equal(2000, Gold);
        // Only the billing success callback credits the pack: 2000 + 2500 = 4500.
        RRInappBillingCallback.purchaseSuccessful("pvo_gold_2.5k");
        Assert.Equal(4500, Gold);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void StatsBarShowsLevelKittensGoldAndDiamondsAndOpensTheDiamondPacks()
    {
        Play.StartFinished();
        Play.Admin("Add coins 1k");
        // The displayed gold counts up gradually, so this waits (limit 300) until 3000 is drawn.
        Play.Until(() => Play.Drawn("3000") != null, 300, "gold counted up");

        // Level 1, 0 of 2 kittens, and 5 diamonds.
        Assert.NotNull(Play.Drawn("1"));
        Assert.NotNull(Play.Drawn("0 / 2"));
        Assert.NotNull(Play.Drawn("5"));
        Play.Click("5");
        Assert.NotNull(Play.Drawn("Diamonds"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void StatsBarMakesItsExperienceBarTexturesOnlyOnce()
    {
        Play.StartFinished();
        // Texture2D.made counts created textures. It must not grow over 30 more frames, so the
        // experience bar is not rebuilt every frame.
        int made = Texture2D.made;
        Play.Frames(30);

        Assert.Equal(made, Texture2D.made);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void FriendBarShowsEachFriendsNameOnScreen()
    {
        Play.StartFinished();
        new GameObject("FacebookBar").AddComponent<FacebookBar>();
        Play.Frames(2);

        GUI.DrawnElement george = Play.Drawn("George");
        Assert.NotNull(george);
        // The name's top plus 20 must fit within the screen height, so it is not drawn past the
        // bottom edge.
        Assert.True(george.rect.y + 20 <= Screen.height, "George at " + george.rect);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LevelUpShowsTheCongratulationWithTheUnlockedBuildingsOnce()
    {
        Play.StartFinished();
        // Level 3 unlocks two buildings: the last resource building comes with the Shell House; each caption follows its icon.
        ResourceBuildings.buildingInformations.Last().GetStatistics(1).requirements[0].level = 3;
        Account.SetPuppyStats(1, PuppyState.AllRescued);
        Account.SetPuppyStats(2, PuppyState.FirstPuppy);
        Play.Frames(5);

        Assert.NotNull(Play.Drawn("You reached level 3!"));
        Assert.NotNull(Play.Drawn("Shell House unlocked"));
        string second = BuildingInformations.GetBuildingName(BuildingType.Resource, ResourceBuildings.buildingInformations.Last().buildingID);
        // For each unlocked building, the caption's offset from its icon is measured. The two
        // offsets must match to two decimal places, as Assert.Equal's precision argument rounds.
        float shell = Play.Drawn("Shell House unlocked").rect.x - GUI.Drawn.Last(e => e.texture == "Shell House").rect.x;
        Assert.Equal(shell, Play.Drawn(second + " unlocked").rect.x - GUI.Drawn.Last(e => e.texture == second).rect.x, 2);
        Play.Click("OK");
        Assert.Null(Play.Drawn("You reached level 3!"));
        Play.StartVillage(keepSave: true);
        Play.Frames(5);
        Assert.Null(Play.Drawn("You reached level 3!"));
        // The congratulated level is saved, which is why the restart does not show the window
        // again.
        Assert.Equal(3, Account.CongratulatedLevel);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PauseHandsTheRemindersToTheNotificationBinding()
    {
        Play.StartFinished();
        Play.Click("Market");
        Play.Click("RESOURCE");
        Play.Click("Farm");
        Play.Frames(40);
        Play.Click("BUILD");
        Play.ClickTexture("validSign");

        // Sends the pause message Unity delivers when the app goes to the background.
        Engine.SendToAll("OnApplicationPause", true);

        // The anchored pattern allows 4 or 5 seconds for the Farm, depending on the time elapsed
        // since it was placed.
        Assert.Contains(Debug.lines, l => System.Text.RegularExpressions.Regex.IsMatch(l, "^Local notification in [45] seconds: Your Farm was just completed!$"));
        Assert.True(Logged("seconds: The Gold in your Mill is ready to be collected!"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EscapeClosesTheMarketThenAsksToQuitAndYesQuits()
    {
        Play.StartFinished();
        Play.Click("Market");
        // The first Escape closes the open Market; the second, with nothing open, asks to quit.
        Play.Run("key Escape");
        Assert.Null(Play.Drawn("RESOURCE"));

        Play.Run("key Escape");
        Assert.NotNull(Play.Drawn("Really want to quit?"));
        Play.Click("YES");
        Assert.True(Engine.quitRequested);
        Assert.True(Logged("OnApplicationQuit"));
        Assert.Empty(Engine.exceptions);
    }

    // ShowWarning, as the building info window calls it when diamonds are short: the warning shows and holds the
    // camera until tapped.
    [Fact]
    public void AWarningShowsAndHoldsTheCameraUntilTapped()
    {
        Play.StartFinished();
        // The camera is turned off first, so the test shows that the warning keeps it off and that
        // the tap turns it back on.
        GlobalUIManager.camera.cameraActive = false;
        GlobalUIManager.ShowWarning("Not enough diamonds");
        Play.Frames(30);

        Assert.False(GlobalUIManager.camera.cameraActive);
        Play.Click("Not enough diamonds");
        Play.Frames(40);
        Assert.Null(Play.Drawn("Not enough diamonds"));
        Assert.True(GlobalUIManager.camera.cameraActive);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WithoutTheServerTheVillageShowsTheConnectionErrorAndRefreshClosesIt()
    {
        Play.StartVillage();
        // Skipping the tutorial and pausing happen while the server is unreachable, which brings
        // up the connection error.
        Play.WithoutServer(() =>
        {
            Play.Admin("Skip tutorial");
            Engine.SendToAll("OnApplicationPause", true);
        });
        int made = Texture2D.made;
        Play.Frames(30);
        // At most one texture may be made over 30 frames, so the error window does not build one
        // each frame.
        Assert.True(Texture2D.made - made <= 1, (Texture2D.made - made) + " textures made");
        Play.Click("Refresh");
        Play.Frames(30);
        Assert.Null(Play.Drawn("Refresh"));
        Assert.NotNull(Play.Drawn("Market"));
    }

    [Fact]
    public void EditorMenuGivesGoldExperienceAndDiamondsAndItsPurchaseIsUnpaid()
    {
        Play.StartVillage();
        Play.Admin("Add coins 100k");
        Play.Admin("Add coins 1k");
        Play.Admin("Add Diamonds");
        Play.Admin("Add xp");
        Play.Admin("Buy successful");
        Play.Admin("10s Notification");

        // 2000 starting + 100000 + 1000 = 103000 gold; 5 + 100 = 105 diamonds.
        Assert.Equal(103000, Gold);
        Assert.Equal(105, Diamonds);
        Assert.Equal(100, Account.PlayerExperience);
        Assert.True(Logged("editor purchase: not paid"));
        Assert.True(Logged("Local notification in 10 seconds: Something happened"));
        Play.Admin("Skip tutorial");
        Assert.Equal(TutorialState.TUTORIAL_FINISHED, TutorialAgent.state);
        // Reset reloads NewVillage with the starting gold and the tutorial from its first step.
        Play.Admin("Reset");
        Play.UntilScene("NewVillage");
        Assert.Equal(2000, Gold);
        Assert.Equal(TutorialState.TUTORIAL_START, TutorialAgent.state);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void MusicAndSoundTogglesAreKeptInPlayerPrefs()
    {
        Play.StartVillage();
        Play.ClickTexture("musicOn");
        Play.ClickTexture("soundOn");

        // Turning music and sound off stores 0 for both keys and stops the music.
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
        Assert.False(Music.isPlaying);
        Play.StartVillage(keepSave: true);
        // After the restart the toggles are drawn in their off state, read back from PlayerPrefs.
        Assert.Contains(GUI.Drawn, e => e.texture == "musicOff");
        Assert.Contains(GUI.Drawn, e => e.texture == "soundOff");
        Play.ClickTexture("musicOff");
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
        Assert.True(Music.isPlaying);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WhatsNewShowsOnceForAnAccountFromTheOldExperienceSystem()
    {
        Play.StartFinished();
        string file = Path.Combine(Application.persistentDataPath, "accountInformation.xml");
        AccountInformation old = SaveHandler.ReadFromFile<AccountInformation>(file);
        // The account is rewritten as if saved before the new experience system. On reload its
        // experience is converted, giving 3.
        old.usingNewExperienceSystem = false;
        old.worldMapPosition = 1;
        SaveHandler.WriteToFile(old, file);

        Play.StartVillage(keepSave: true);
        Assert.Equal(3, Account.PlayerExperience);
        // The window appears after a delay, so the test waits 1.2 s before looking.
        Play.Wait(1.2f);
        Assert.NotNull(Play.Drawn("WHAT'S NEW"));
        Play.Click("CONTINUE");
        Assert.Null(Play.Drawn("WHAT'S NEW"));
        Play.StartVillage(keepSave: true);
        Play.Wait(1.2f);
        // Once it has been dismissed, a further restart must not show it again.
        Assert.Null(Play.Drawn("WHAT'S NEW"));
        Assert.Empty(Engine.exceptions);
    }
}
