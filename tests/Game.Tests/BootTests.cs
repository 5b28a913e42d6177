/*
 * Boots the game through the Play harness and checks the path from login to the village scene:
 * data tables loaded, the server asked to log in, and, when the server, a data file or the iPhone
 * scene bundle is out of reach, a Refresh button that retries once the cause is gone. The failure
 * tests move a file aside and put it back in a finally block, and the iPhone tests set the
 * UNITY_PLATFORM variable and clear it the same way, so a failed assert still leaves the next test
 * a normal setup.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLogsInLoadsTheDataAndOpensTheVillage()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        Assert.NotEmpty(QuestSystem.allQuests);
        Assert.True(ResourceBuildings.DataLoaded && UnitBuildings.DataLoaded && PlayerLevels.DataLoaded);
        Assert.NotNull(CombatConfigurations.GetCombatInfo(1));
        Assert.Equal(6, BuyableProducts.GoldProducts.Length);
        Assert.Contains(Play.Server.Log.ToArray(), l => l.StartsWith("get login"));
    }

    [Fact]
    public void WithoutTheServerLoadingShowsTheConnectionErrorAndRefreshRetries()
    {
        // Only Start runs inside WithoutServer, so the Refresh click below is made outside it and
        // is expected to reach the village.
        Play.WithoutServer(() => Play.Start());
        Assert.Equal(Scenes.Loading, Engine.loadedLevel);
        Play.Click("Refresh");
        Play.UntilScene("NewVillage");
    }

    [Fact]
    public void ADataFileFailingAfterTheLoginShowsTheConnectionErrorAndRefreshLogsInAgainAndOpensTheVillage()
    {
        string quests = System.IO.Path.Combine(AppContext.BaseDirectory, "data", "quests.xml");
        System.IO.File.Move(quests, quests + ".away");
        try
        {
            Play.Start();
            // Restoring the file only once Refresh is drawn makes the retry, not the first
            // attempt, the one that finds quests.xml.
            Play.Until(() => Play.Drawn("Refresh") != null, 300, "connection error");
            System.IO.File.Move(quests + ".away", quests);
            Play.Click("Refresh");
            Play.UntilScene("NewVillage");
        }
        finally { if (System.IO.File.Exists(quests + ".away")) System.IO.File.Move(quests + ".away", quests); }
    }

    [Fact]
    public void OnTheIPhoneTheStreamedScenesDownloadTheTrackingCallIsSentAndMoreFunShowsFeaturedGames()
    {
        Play.StartFinished();
        // Set after StartFinished, so the iPhone platform is seen by the StartVillage run that
        // keeps the save, not by the finished start.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        try
        {
            Play.StartVillage(keepSave: true);
            string[] log;
            // The log is copied under its lock, so the asserts below read one fixed snapshot.
            lock (Play.Server.Log) log = Play.Server.Log.ToArray();
            Assert.Contains("streamed version.html", log);
            Assert.Contains("streamed 1/Streamed_Levels_iPhone.unity3d", log);
            Assert.Contains(log, l => l.StartsWith("tracking ") && l.EndsWith(" ios"));
            Assert.Contains("Streamed_Levels_iPhone.unity3d loaded.", Debug.lines);
            Play.Click("More Fun");
            Play.Frames(60);
            Assert.Contains("Applifier: showFeaturedGames", Debug.lines);
            Assert.Equal("NewVillage", Engine.loadedLevel);
            Assert.Empty(Engine.exceptions);
        }
        finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
    }

    [Fact]
    public void OnTheIPhoneAFailedSceneDownloadShowsTheConnectionErrorAndRefreshDownloadsItAgain()
    {
        string bundle = System.IO.Path.Combine(AppContext.BaseDirectory, "data", "StreamedAssets", "1", "Streamed_Levels_iPhone.unity3d");
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        System.IO.File.Move(bundle, bundle + ".away");
        try
        {
            Play.Start();
            Play.Until(() => Play.Drawn("Refresh") != null, 300, "connection error");
            System.IO.File.Move(bundle + ".away", bundle);
            Play.Click("Refresh");
            Play.UntilScene("NewVillage");
            Assert.Contains("Streamed_Levels_iPhone.unity3d loaded.", Debug.lines);
        }
        finally
        {
            if (System.IO.File.Exists(bundle + ".away")) System.IO.File.Move(bundle + ".away", bundle);
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        }
    }
}
