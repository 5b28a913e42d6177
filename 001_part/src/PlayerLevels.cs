/*
 * Static table of per-level data, loaded once from FetchXML under "levelInformations". Helpers
 * answer level-up questions: which level an XP total reaches, which buildings a level unlocks, and
 * how building caps and maximum levels change. Only GetLevelByXp calls LoadData itself; the other
 * methods that read levelInformations expect it to be loaded already.
 */
using System.Collections.Generic;
using UnityEngine;

//Player level handling
public static class PlayerLevels {
	private static bool isDataLoaded = false;
	public static List<PlayerLevelInformation> levelInformations = null;
	public static string hash;
	
	public static bool DataLoaded {get{return isDataLoaded;}}
	
	public static void LoadData() {
		if(!isDataLoaded) {
			levelInformations = FetchXML.Fetch<List<PlayerLevelInformation>>("levelInformations");
			isDataLoaded = true;
		}
	}
	
	public static PlayerLevelInformation GetLevelInformation(int level) {
		foreach(PlayerLevelInformation plan in levelInformations) {
			if(plan.level==level) {
				return plan;
			}
		}
		return null;
	}
	
	//Used in level up in player statistics
	public static int GetLevelByXp(int xp) {
		LoadData();
		int levelFromXP = 0; 
		
		// Keeps the highest level whose threshold is reached, independent of list order. With
		// thresholds 0, 100 and 250 for levels 1, 2 and 3, xp 180 gives 2; xp below every
		// threshold gives 0.
		foreach(PlayerLevelInformation levelStatistics in levelInformations) {
			if(xp >=  levelStatistics.requiredExperience) {
				if(levelStatistics.level>levelFromXP) {
					levelFromXP = levelStatistics.level;
				}
			}
		}
		return levelFromXP;
	}
	
	//Get all level-up buildings on certain level
	public static List<BuildingAmount> GetLevelUpBuildings(int newPlayerlevel) {
		List<BuildingAmount> buildings = new List<BuildingAmount>();
		foreach(UnitBuildingInformation ud in UnitBuildings.buildingInformations) {
			// Treats the first requirement of each building's level-1 statistics as its unlock
			// level.
			if(ud.GetStatistics(1).requirements[0].level==newPlayerlevel) {
				buildings.Add(new BuildingAmount());
				buildings[buildings.Count-1].buildingType=BuildingType.Unit;
				buildings[buildings.Count-1].buildingID=ud.buildingID;
			}
		}
		foreach(ResourceBuildingInformation ri in ResourceBuildings.buildingInformations) {
			if(ri.GetStatistics(1).requirements[0].level==newPlayerlevel) {
				buildings.Add(new BuildingAmount());
				buildings[buildings.Count-1].buildingType=BuildingType.Resource;
				buildings[buildings.Count-1].buildingID=ri.buildingID;
			}
		}
		return buildings;
	}
	
	//Get player levelups buildings (new)
	//Return list of new buildings
	public static List<BuildingAmount> LevelUpNewBuildings(int level) {
		List<BuildingAmount> newBuildings = new List<BuildingAmount>();
		foreach(PlayerLevelInformation plan in PlayerLevels.levelInformations) {
			foreach(BuildingAmount ba in plan.allowedBuildingAmounts) {
				// A cap of exactly 1 at this level marks a newly allowed building; caps above 1
				// are reported by LevelUpNewBuildingAmounts.
				if(plan.level==level && ba.amount==1) {
					newBuildings.Add(ba);
				}
			}
		}
		return newBuildings;
	}
	//Get player levelups buildings
	//Return list of new locked buildings
	public static List<BuildingAmount> LevelUpNewBuildingLevels(int level) {
		List<BuildingAmount> newLockedBuildings = new List<BuildingAmount>();
		List<string> added = new List<string>();
		foreach(PlayerLevelInformation plan in PlayerLevels.levelInformations) {
			foreach(BuildingAmount ba in plan.allowedBuildingAmounts) {
				// The dedup key joins (int)buildingType·5 and buildingID as text, e.g. type value
				// 1 and ID 3 give "53". This lists each building once, even when several levels
				// mention it.
				string buildingKey = string.Empty+((int)(ba.buildingType)*5)+ba.buildingID;
				// Plans at or below the level are scanned, keeping buildings whose maximum level
				// at this player level exceeds 1.
				if(plan.level<=level && BuildingInformations.GetBuildingMaxLevel(ba.buildingType, ba.buildingID, level)>1
				   && added.IndexOf(buildingKey)<0) {
					newLockedBuildings.Add(ba);
					added.Add(buildingKey);
				}
			}
		}
		return newLockedBuildings;
	}

	//Returns max building level on player level
	public static int LevelUpNewBuildingLevelValue(int level, int buildingType, int buildingID) {
		return BuildingInformations.GetBuildingMaxLevel((BuildingType)buildingType, buildingID, level); ;
	}
	
	//Get player levelups building (all with amounts over 1)
	//Return list of buildings with amount over 1
	public static List<BuildingAmount> LevelUpNewBuildingAmounts(int level) {
		List<BuildingAmount> newBuildingAmounts = new List<BuildingAmount>();
		foreach(PlayerLevelInformation plan in PlayerLevels.levelInformations) {
			foreach(BuildingAmount ba in plan.allowedBuildingAmounts) {
				if(plan.level==level && ba.amount>1) {
					newBuildingAmounts.Add(ba);
				}
			}
		}
		return newBuildingAmounts;
	}

	//Returns allowed amount on level minus allowed amount on previous level
	public static int LevelUpNewBuildingAmountValue(int level, int buildingType, int buildingID) {
		int currentAmount = 0;
		int prevAmount = 0;
		foreach(PlayerLevelInformation plan in PlayerLevels.levelInformations) {
			// A building missing from the previous level leaves prevAmount at 0, so its full cap
			// counts as new. If level 4 allows 3 and level 3 allows 2, the result is 1. When
			// several entries match, the last one wins.
			if(plan.level==level-1) {
				foreach(BuildingAmount ba in plan.allowedBuildingAmounts) {
					if((int)(ba.buildingType)==buildingType && ba.buildingID==buildingID) {
						prevAmount = ba.amount;
					}
				}
			}
			if(plan.level==level) {
				foreach(BuildingAmount ba in plan.allowedBuildingAmounts) {
					if((int)(ba.buildingType)==buildingType && ba.buildingID==buildingID) {
						currentAmount = ba.amount;
					}
				}
			}		
		}
		return currentAmount-prevAmount;
	}
}
