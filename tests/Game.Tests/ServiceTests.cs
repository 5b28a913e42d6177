using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void BootKeepsFlurrysLoginBookkeepingInPlayerPrefs()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        // On a first boot, the first and last login are both today, and the login count is 1.
        Assert.Equal(DateTime.Today.ToShortDateString(), PlayerPrefs.GetString("firstLogin"));
        Assert.Equal(DateTime.Today.ToShortDateString(), PlayerPrefs.GetString("lastLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("lastLoginsArray"));
        Assert.Equal(Account.PlayerLevel, PlayerPrefs.GetInt(FlurryAgent.TAG_PLAYERLEVEL));
    }

    [Fact]
    public void ASessionFromTheServerAndBufferedCallsPostedToItOnPause()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        ServerCall.SetParameter("Combat1cost", "12");
        Engine.SendToAll("OnApplicationPause", true);
        // SetParameter only buffers the call. The pause posts it, and the wait allows up to 600
        // frames for the line with "Combat1cost;12;".
        Play.Until(() => Log().Any(l => l.StartsWith("post setparameter") && l.Contains("Combat1cost;12;")), 600, "buffered call posted");
        Assert.Contains(Log(), l => l.StartsWith("get login"));
        Assert.Contains(Log(), l => l.StartsWith("post settutorialpoint"));
        Assert.NotEqual(ErrorCode.SUCCESS, ServerCall.CheckTransaction(0, 99, 4, 10, "etag", "time").errorCode);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheVillageReachesFiksuAnalyticsAndTheDeviceServicesHarmlessly()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        Engine.SendToAll("OnApplicationPause", false);
        TrialPay.launch();
        RRSocialNetworkPluginKit.postToFacebookWall("hello");
        // The More Games loader enabled again in the editor with its featured games to load.
        ApplifierLoader loader = GameObject.FindWithTag("Applifier").GetComponent<ApplifierLoader>();
        loader.enabled = false;
        loader.loadFeaturedGames = true;
        loader.enabled = true;
        Application.Quit();
        Assert.Contains("Fiksu:Resume", Debug.lines);
        Assert.Contains("[analytics] stop", Debug.lines);
        Assert.True(Engine.quitRequested);
        Assert.Empty(Engine.exceptions);
    }

    static string[] Log() { lock (Play.Server.Log) return Play.Server.Log.ToArray(); }

    [Fact]
    public void FlurryCountsTheLongestWinAndLossStreaks()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        foreach (bool victory in new[] { true, true, true, false, false })
            FlurryAgent.Instance.logBattleOutcome(victory, 1);
        Assert.Equal(2, PlayerPrefs.GetInt(FlurryAgent.TAG_WINSTREAK));
        Assert.Equal(1, PlayerPrefs.GetInt(FlurryAgent.TAG_LOSSSTREAK));
        // The last of the five battles is a loss, stored as −1.
        Assert.Equal(-1, PlayerPrefs.GetInt("LastBattleOutcome"));
    }
}
