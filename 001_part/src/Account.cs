/*
 * Keeps the player's account in one static AccountInformation, read from an XML file in the
 * persistent data folder the first time an accessor calls Load, or rebuilt by Reset when no file
 * exists. Mutators change it in memory and raise isDirty. Save writes it back only when something
 * changed and SaveHandler allows saving. Currency and premium gains post a sound and quest events,
 * and Reset also wipes army, buildings, quest progress and the tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Account {
	/// <summary>
	/// Once set, Load no longer reads the file; Reset sets it too.
	/// </summary>
	private static bool isLoaded = false;
	private static bool isDirty = false;

	//File handling
	private static string filePath = Application.persistentDataPath + "/accountInformation.xml";
	
	private static AccountInformation accountInformation;
	
	/// <summary>
	/// Builds a fresh account with 2000 currency, 5 premium, zero experience and eight locked
	/// areas, writes it to disk, then resets army, buildings, quests and tutorial.
	/// </summary>
	public static void Reset () {

		// Set first because SetResource and SetPlayerExperience below call Load; with the flag
		// still false, a Reset entered from Load would find no file and enter Reset again without
		// end.
		isLoaded = true;
		
		accountInformation = new AccountInformation();

        accountInformation.CheckExperienceSystem();

		//Randomize TestGroup
		RandomizeTestGroup();

        SetResource(ResourceReward.ResourceType.Currency, 2000);
        SetResource(ResourceReward.ResourceType.Premium, 5);
        SetPlayerExperience(0);
        SetLockedAreas(ref accountInformation);

        // Writes directly, ignoring isDirty and SaveHandler.isSavingAllowed.
        SaveHandler.WriteToFile(accountInformation, filePath);

		PlayerArmyInformation.Clear();
		PlayerArmyInformation.Save();
		
		Buildings.Clear();
		VillageFiller.Fill(1234);
		Buildings.Save();
		
		if (QuestComInterface.questSystem != null)
			QuestComInterface.questSystem.ResetQuestProgress();

		TutorialAgent.Reset();
		TutorialAgent.SetState(TutorialState.TUTORIAL_START);
		isDirty = true;
	}
	
	/// <summary>
	/// Reads the file on first use, or falls back to Reset; a read also raises isDirty so the next
	/// Save rewrites the file.
	/// </summary>
	public static void Load () {
		if (!isLoaded) {
			if (SaveHandler.FileExists(filePath)) {
				accountInformation = 
					SaveHandler.ReadFromFile<AccountInformation>(filePath);
				isDirty = true;

                accountInformation.CheckExperienceSystem();
			}
			else {
				//FALLBACK: NO SAVEFILE - RESET ACCOUNT INFORMATION
				Reset();
			}
			
			isLoaded = true;
		}
	}

    /// <summary>
    /// When saving is disabled isDirty stays set, so a later Save still writes the changes.
    /// </summary>
    public static void Save() {
        if (isDirty && SaveHandler.isSavingAllowed) {
            SaveHandler.WriteToFile(accountInformation, filePath);
            isDirty = false;
        }
    }

	public static void SaveAll() {
		Buildings.Save();
		Save();
		PlayerArmyInformation.Save();	
	}

	/// <summary>
	/// Adds amount to the matching resource or to a new entry, and stamps building _id with the
	/// current time. It does not call Load and applies negative amounts without a floor.
	/// </summary>
	public static void CollectResources(ulong _id, byte _state, ResourceReward.ResourceType resourceType, int amount, byte _cycleNumber, uint _abilityType) {
		Buildings.SetModified(_id, TimeHandler.CurrentMilliseconds);
		
		bool wasNotInList = true;
		foreach (Resource resource in accountInformation.resources) {
			if (resource.resourceType == resourceType) {
				resource.amount += amount;
				wasNotInList = false;
				break;
			}
		}
		
		if (wasNotInList)
			accountInformation.resources.Add(new Resource(resourceType, amount));


		
		// Only gains fire events; TOTAL_CURRENCY reports the total after the addition, since
		// GetResourceAmount reads the updated entry.
		if (amount > 0)
		{
			Fabric.EventManager.Instance.PostEvent("BuildItemCollected");
			switch(resourceType)
			{
			case ResourceReward.ResourceType.Currency:
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, amount);
                QuestComInterface.SendEvent(QuestComInterface.GameEvent.TOTAL_CURRENCY, GetResourceAmount(ResourceReward.ResourceType.Currency));
				break;
			case ResourceReward.ResourceType.Premium:
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.PREMIUM_COLLECTED, amount);
				break;
			}
		}

		isDirty = true;
	}

	/// <summary>
	/// Returns 0 when the account has no entry of that type.
	/// </summary>
	public static int GetResourceAmount(ResourceReward.ResourceType resourceType) {
		Load();

		foreach (Resource resource in accountInformation.resources) {
			if (resource.resourceType == resourceType)
				return resource.amount;
		}
		
		return 0;
	}

    /// <summary>
    /// Adds a signed amount, returning false and changing nothing when the result would drop below
    /// zero. Example: with 5 premium, -6 gives -1 and returns false, while -5 leaves 0 and returns
    /// true. A missing type counts as 0.
    /// </summary>
    public static bool AddResource(ResourceReward.ResourceType resourceType, int amount) {
		Load();

		bool wasNotInList = true;
		foreach (Resource resource in accountInformation.resources) {
			if (resource.resourceType == resourceType) {
                if (resource.amount + amount < 0)
                    return false;

				resource.amount += amount;

				wasNotInList = false;
				break;
			}
		}
		
		if (wasNotInList)
        {
            if (amount < 0)
                return false;

			accountInformation.resources.Add(new Resource(resourceType, amount));
        }

		
		if (amount > 0)
		{
			Fabric.EventManager.Instance.PostEvent("BuildItemCollected");
			switch(resourceType)
			{
			case ResourceReward.ResourceType.Currency:
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.CURRENCY_COLLECTED, amount);
                QuestComInterface.SendEvent(QuestComInterface.GameEvent.TOTAL_CURRENCY, GetResourceAmount(ResourceReward.ResourceType.Currency));
				break;
			case ResourceReward.ResourceType.Premium:
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.PREMIUM_COLLECTED, amount);
				break;
			}
		}
		
		isDirty = true;

        return true;
	}

    /// <summary>
    /// Overwrites an amount; existing entries take any value, and only a missing type refuses a
    /// negative one. For Experience nothing is changed, yet the account is marked dirty and true is
    /// returned.
    /// </summary>
    public static bool SetResource(ResourceReward.ResourceType resourceType, int amount) {
        Load();

        if (resourceType != ResourceReward.ResourceType.Experience) {            

            bool wasNotInList = true;
            foreach (Resource resource in accountInformation.resources) {
                if (resource.resourceType == resourceType) {
                    resource.amount = amount;
                    wasNotInList = false;
                    break;
                }
            }

            if (wasNotInList) {
                if (amount < 0)
                    return false;

                accountInformation.resources.Add(new Resource(resourceType, amount));
            }
        }

        isDirty = true;

        return true;
    }

    /// <summary>
    /// Assigns a random group on first read when none is stored.
    /// </summary>
    public static string TestGroup {
        get {
            Load();
            
            if (accountInformation.testGroup == null || accountInformation.testGroup == string.Empty) {
                RandomizeTestGroup();
            }
            return accountInformation.testGroup;
        }
    }    
    
    public static int PlayerLevel {
        get {
            Load();
            
            return accountInformation.level;
        }
    }

	public static int WorldMapPosition {
		get {
			Load();

			return accountInformation.worldMapPosition;
		}
		set {
			Load();
			ServerCall.SetParameter("WorldMapPosition", value.ToString());
			accountInformation.worldMapPosition = value;
			isDirty = true;
		}
	}
    
    public static int PlayerExperience {
        get {
            Load();     
            
            return accountInformation.experience;
        }
    }

    public static List<SerializeableVector2> LockedAreas {
        get {
            Load();
            
            return accountInformation.lockedAreas;
        }
    }
    
    public static bool DogSeen {
        get {
            Load();
            return accountInformation.dogSeen;
        }
    
        set {
            Load();
            accountInformation.dogSeen = value;
            isDirty = true;
        }
    }
    
    public static int CongratulatedLevel {
        get {
            Load();
        	return accountInformation.congratulatedLevel;
        }
    
        set {
            Load();
            accountInformation.congratulatedLevel = value;
            isDirty = true;
    	}
    }
  
    public static bool TurtleSeen {
        get {
            Load();
            return accountInformation.turtleSeen;
        }
    
        set {
            Load();
            accountInformation.turtleSeen = value;
            isDirty = true;
        }    
    }  
    
    public static bool BearSeen {
        get {
            Load();
            return accountInformation.bearSeen;
        }
    
        set {
            Load();
            accountInformation.bearSeen = value;
            isDirty = true;
        }
    }

    /// <summary>
    /// Neither this nor HideChangeLogs calls Load, so the account must already be loaded.
    /// </summary>
    public static bool ShowChangeLog {
        get {
            return accountInformation.showChangeLogOne;
        }

        set {
            accountInformation.showChangeLogOne = value;
            isDirty = true;
        }
    }

    public static void HideChangeLogs() {
        accountInformation.showChangeLogOne = false;
        isDirty = true;
    }

    /// <summary>
    /// Range(0, 100) yields 0 to 99, and the remainder by 4 splits them into four groups of 25
    /// values: 0 gives a, 1 gives b, 2 gives c, 3 gives d, so 37 selects b. Does not call Load.
    /// </summary>
    public static void RandomizeTestGroup() {
        //Randomize TestGroup
        int randomCombinator = UnityEngine.Random.Range(0, 100);

        string testGroup = "a";
        if (randomCombinator % 4 == 1) {
            testGroup = "b";
        }
        else if (randomCombinator % 4 == 2) {
            testGroup = "c";
        }
        else if (randomCombinator % 4 == 3) {
            testGroup = "d";
        }

        accountInformation.testGroup = testGroup;
        isDirty = true;
    }

    public static void SetPlayerExperience(int exp) {
        Load();
        accountInformation.experience = exp;
        isDirty = true;
    }

    /// <summary>
    /// Every cell of the 3x3 grid except the centre (1,1), giving eight locked areas.
    /// </summary>
    private static void SetLockedAreas(ref AccountInformation info) {
        info.lockedAreas = new List<SerializeableVector2>();

        for (int i = 0; i < 3; i++) {
            for (int j = 0; j < 3; j++) {
                if (i == 1 && j == 1) continue;

                info.lockedAreas.Add(new SerializeableVector2(i, j));
            }
        }

        isDirty = true;
    }
    
    public static void AddPlayerExperience(int amount) {
        Load();
        accountInformation.experience += amount;
        QuestComInterface.SendEvent(QuestComInterface.GameEvent.EXPERIENCE_COLLECTED, amount);
        isDirty = true;
    }

    /// <summary>
    /// Records a combat level's outcome, sets experience to the total kittens saved and raises the
    /// level to match, never lowering it. The server parameter is sent only when the level has no
    /// entry yet.
    /// </summary>
    public static void SetPuppyStats(int combatLevel, PuppyState state) {
        bool found = false;
        foreach (LevelPuppyStat levelStat in accountInformation.puppyStats) {
            if (levelStat.level == combatLevel) {
                levelStat.level = combatLevel;
                levelStat.state = state;
                found = true;
            }
        }

        if (!found) {
            LevelPuppyStat levelStat = new LevelPuppyStat();

            levelStat.level = combatLevel;
            levelStat.state = state;

            accountInformation.puppyStats.Add(levelStat);

            ServerCall.SetParameter("Combat" + levelStat.level + "SavedKittens", ((int)state).ToString());
        }

        // Example: FirstPuppy and AllRescued give 1 + 3 = 4 experience; the level rises only if
        // GetLevelByXp(4) exceeds the stored one.
        int totalOfKittensSaved = GetTotalOfKittensSaved();
        accountInformation.experience = totalOfKittensSaved;
        int expectedLevel = PlayerLevels.GetLevelByXp(totalOfKittensSaved);
        if (accountInformation.level < expectedLevel) accountInformation.level = expectedLevel;

        isDirty = true;
    }

    /// <summary>
    /// Counts 1, 2 or 3 for FirstPuppy, TwoSaved and AllRescued; other states add nothing.
    /// </summary>
    public static int GetTotalOfKittensSaved() {
        int totalKittens = 0;

        foreach (LevelPuppyStat levelStat in accountInformation.puppyStats) {
            if (levelStat.state == PuppyState.FirstPuppy) totalKittens += 1;
            else if (levelStat.state == PuppyState.TwoSaved) totalKittens += 2;
            else if (levelStat.state == PuppyState.AllRescued) totalKittens += 3;
        }

        return totalKittens;
    }

    /// <summary>
    /// Returns the first matching entry's state, or PuppyState.Nothing if the level is unrecorded.
    /// </summary>
    public static PuppyState GetPuppyStats(int combatLevel) {
        foreach (LevelPuppyStat levelStat in accountInformation.puppyStats) {
            if (combatLevel == levelStat.level)
                return levelStat.state;
        }

        return PuppyState.Nothing;
    }

}
