/*
 * Drives the quest system through the played game. Each test starts a village with the tutorial
 * skipped, feeds game events through QuestComInterface.SendEvent or plays the real action, and
 * checks the active and finished lists, the goals' tracking and what collecting pays. The helpers
 * read the quest system through its static holder and click the quest list's drawn elements by
 * their text or texture. Most steps run a few frames after events or clicks before asserting.
 * Restarting with the save kept shows what a collected quest leaves on disk.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The quests (data/quests.xml): 5 the tutorial's (Farm, Cat Basket, Dog House; 300 gold), 6 after 5 (collect 300 gold;
// 2 diamonds), 7 after 5 at level 2 (army of 10; 250 gold and 2 cats), 8 at level 3, 9 after 8, 10 (win a battle; 1 diamond).
public class QuestTests
{
    static QuestSystem Quests { get { return QuestComInterface.questSystem; } }
    /// <summary>
    /// The ids come in list order, which the unlock test compares exactly: a newly unlocked quest
    /// is added after the ones already there.
    /// </summary>
    static int[] Active() { return Quests.activeQuests.Select(q => q.id).ToArray(); }

    // The three buildings the tutorial quest asks for are ready, as HouseScript and FinishNow report it.
    static void TutorialQuestDone()
    {
        // The middle argument is an id. The id-event test shows that a unit building with id 3
        // leaves quest 5's goals at 0, so only these ids count.
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.RESOURCEBUILDING_READY, 1, 1);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY, 1, 1);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY, 2, 1);
        Play.Frames(2);
    }

    // 3 kittens saved on level 1 make level 2; the village's congratulation is acknowledged.
    static void ReachLevel2()
    {
        // Marking level 1 as fully rescued raises the level-up popup. It is waited for up to 60
        // frames, and not less than Until's default seconds.
        Account.SetPuppyStats(1, PuppyState.AllRescued);
        Play.Until(() => Play.Drawn("OK") != null, 60, "level up");
        Play.Click("OK");
        Play.Frames(10);
    }

    // Clicks COLLECT on the open list's row with this header; returns the click.
    public static string Collect(string header)
    {
        // The COLLECT button taken is the last one drawn between the header's top and 180 pixels
        // below it, so it is this row's and not a neighbour's. The click string is returned so
        // that a caller can replay it.
        Rect h = Play.Drawn(header).rect;
        Rect c = GUI.Drawn.Last(e => e.text == "COLLECT" && e.rect.y > h.y && e.rect.y < h.y + 180).rect;
        string click = string.Format(CultureInfo.InvariantCulture, "click {0} {1}", c.x + c.width / 2, c.y + c.height / 2);
        Play.Run(click);
        Play.Frames(5);
        return click;
    }

    static void Close()
    {
        // The list's close button is found by its texture, since it has no text.
        Rect r = GUI.Drawn.Last(e => e.texture == "closeTexture").rect;
        Play.Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", r.x + r.width / 2, r.y + r.height / 2));
    }

    static int Diamonds { get { return Account.GetResourceAmount(ResourceReward.ResourceType.Premium); } }

    [Fact]
    public void AWonBattleCompletesItsQuestAndTheListScrollsCollectsItOnceAndCloses()
    {
        Play.StartFinished();
        PlayerArmyInformation.AddUnits(1, 0, 4);
        Play.Click("GOALS");
        Assert.NotNull(Play.Drawn("First victory"));
        Assert.NotNull(Play.Drawn("0 / 1"));
        Close();
        Play.Frames(5);

        Play.Click("Fight");
        Play.UntilScene("NewerWorldMapScene");
        // WorldToScreenPoint counts y from the bottom, while clicks count from the top, hence
        // Screen.height minus y.
        Vector3 level1 = Camera.main.WorldToScreenPoint(Scenes.MapButtonPosition(1));
        Play.Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", level1.x, Screen.height - level1.y));
        Play.Click("START COMBAT");
        Play.UntilScene("NewCombat");
        TutorialTests.Fight();
        Play.Click("OK");   // level 2: 3 kittens saved
        Play.Frames(10);

        int diamonds = Diamonds;
        Play.Click("GOALS");
        // A 100-pixel upward drag must scroll the list by exactly 100: the header moves from top
        // to top − 100.
        float top = Play.Drawn("First victory").rect.y;
        Play.Run("drag 500 500 500 400");
        Assert.Equal(top - 100, Play.Drawn("First victory").rect.y);
        Collect("First victory");
        Assert.Equal(diamonds + 1, Diamonds);
        // A collected quest leaves the list.
        Assert.Null(Play.Drawn("First victory"));
        Close();
        Play.Frames(5);
        Assert.False(Quests.questListVisible);

        // The collected flag and the diamond were saved, so the reload neither pays again nor
        // shows the quest as uncollected.
        Play.Start(keepSave: true);
        Play.UntilScene("NewVillage");
        Assert.True(Quests.finishedQuests.Single(q => q.id == 10).collected);
        Assert.Equal(diamonds + 1, Diamonds);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void QuestsUnlockByLevelAndByAnEarlierQuest()
    {
        Play.StartFinished();
        // Quest 6 waits for 5, and quest 7 waits for 5 and for level 2, so only 5 and 10 are open.
        Assert.Equal(new[] { 5, 10 }, Active());

        TutorialQuestDone();
        Assert.Equal(new[] { 10, 6 }, Active());

        ReachLevel2();
        Assert.Equal(new[] { 10, 6, 7 }, Active());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EventsAddUpToTheGoalTotalsReplaceAndIdEventsCountOnlyForTheirId()
    {
        Play.StartFinished();
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY, 3, 1);
        // A unit building with id 3 counts for none of quest 5's goals.
        Assert.All(Quests.activeQuests.Single(q => q.id == 5).goals, g => Assert.Equal(0, g.tracking));
        TutorialQuestDone();
        ReachLevel2();

        // Currency adds up: 100 + 100 gives 200. Army size replaces: 4 and then 3 leaves 3.
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, 100);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, 100);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.ARMY_SIZE, 4);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.ARMY_SIZE, 3);
        Play.Frames(2);
        Assert.Equal(200, Quests.activeQuests.Single(q => q.id == 6).goals[0].tracking);
        Assert.Equal(3, Quests.activeQuests.Single(q => q.id == 7).goals[0].tracking);

        // 200 + 500 + 100 would be 800, but tracking stops at the goal's 300, and quest 6 moves to
        // the finished list.
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, 500);
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, 100);
        Play.Frames(2);
        Assert.DoesNotContain(6, Active());
        Assert.Equal(300, Quests.finishedQuests.Single(q => q.id == 6).goals[0].tracking);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void CollectPaysGoldUnitsAndExperienceOnce()
    {
        Play.StartFinished();
        // The experience reward is added to quest 7's catalogue entry before level 2 unlocks it.
        QuestSystem.allQuests.Single(q => q.id == 7).rewards.Add(new QuestReward { rewardType = QuestReward.RewardType.EXPERIENCE, amount = 5 });
        TutorialQuestDone();
        ReachLevel2();
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.ARMY_SIZE, 10);
        Play.Frames(2);
        int gold = Account.GetResourceAmount(ResourceReward.ResourceType.Currency);
        int cats = PlayerArmyInformation.GetUnitAmount(1);
        int experience = Account.PlayerExperience;

        Play.Click("GOALS");
        string collect = Collect("Full house");
        // The same click is replayed on purpose: the totals below must show a single payment of
        // 250 gold, 2 cats and 5 experience.
        Play.Run(collect);
        Play.Frames(5);

        Assert.Null(Play.Drawn("Full house"));
        Assert.Equal(gold + 250, Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
        Assert.Equal(cats + 2, PlayerArmyInformation.GetUnitAmount(1));
        Assert.Equal(experience + 5, Account.PlayerExperience);
        Assert.Empty(Engine.exceptions);
    }

    // Account.Reset (the editor's Reset) clears the progress, also in the shared catalogue, so the quests complete anew.
    [Fact]
    public void AfterAResetTheQuestsStartOverAndCompleteAgain()
    {
        Play.StartFinished();
        TutorialQuestDone();
        Assert.Contains(Quests.finishedQuests, q => q.id == 5);

        // Reset reloads the village and clears progress, including quest 5's goals in the shared
        // catalogue.
        Play.Admin("Reset");
        Play.UntilScene("NewVillage");
        Assert.Equal(TutorialState.TUTORIAL_START, TutorialAgent.state);
        Assert.Empty(Quests.finishedQuests);
        Assert.All(Quests.activeQuests.Single(q => q.id == 5).goals, g => Assert.Equal(0, g.tracking));

        // After skipping again, the same three events finish quest 5 a second time.
        Play.Admin("Skip tutorial");
        TutorialQuestDone();
        Assert.Contains(Quests.finishedQuests, q => q.id == 5);
        Assert.Empty(Engine.exceptions);
    }
}
