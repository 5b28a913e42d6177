/*
 * Static catalog of resource buildings, fetched once from FetchXML under
 * "resourceBuildingInformation", after which LoadData fills each building's footprint.
 * GetBuildingInformation loads on demand. BuildingInformationCount and GetStatistics report 0 or
 * null until something has loaded the data. The requirement helpers read a level's Requirement
 * list to decide whether a player level may build it.
 */
using System.Collections.Generic;
using UnityEngine;

//ResourceBuildings information, list of perks.
public static class ResourceBuildings {
	private static bool isDataLoaded = false;
	public static List<ResourceBuildingInformation> buildingInformations = null;
	public static string hash;
	public static bool DataLoaded {get{return isDataLoaded;}}
	
	public static void LoadData() {
		if(!isDataLoaded) {
			buildingInformations = FetchXML.Fetch<List<ResourceBuildingInformation>>("resourceBuildingInformation");
			isDataLoaded = true;
			CalculateBuildingForms();
		}
	}
	
	public static void CalculateBuildingForms() {
		foreach(ResourceBuildingInformation ri in buildingInformations) {
			ri.buildingForm = new List<Vector2>();
			// Fills an xwidth by zwidth grid of cell offsets, x outer: xwidth 2 and zwidth 3 give
			// (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
			for(int x=0; x<ri.xwidth; x++) {
				for(int y=0; y<ri.zwidth; y++) {
					ri.buildingForm.Add(new Vector2(x, y));
				}//y
			}//x
		}//ri
	}
	
	public static int BuildingInformationCount {
		get {
			if(isDataLoaded) {
				return buildingInformations.Count;
			}
			return 0;
		}
	}//BuildingInformationCount
	
	public static ResourceBuildingStatistics GetStatistics(uint buildingID, uint buildingLevel) {
		if(isDataLoaded) {
			foreach(ResourceBuildingInformation rbi in buildingInformations) {
				if(rbi.buildingID==buildingID) {
					return rbi.GetStatistics(buildingLevel);
				}
			}
		}		
		return null;
	}//GetStatistics
	
	public static ResourceBuildingInformation GetBuildingInformation(uint buildingID) {
		return GetBuildingInformation((int)buildingID);
	}//GetBuildingInformation
	
	public static ResourceBuildingInformation GetBuildingInformation(int buildingID) {
		LoadData();
		foreach(ResourceBuildingInformation re in buildingInformations) {
			if(re.buildingID==buildingID) {
				return re;
			}
		}
		return null;
	}
	
	public static int GetRequiredPlayerLevel(uint buildingID, uint buildingLevel) {
		// Defaults to 1 when no PlayerLevel requirement exists; if several exist, the last one
		// wins.
		int playerLevel = 1;
		foreach(Requirement r in GetStatistics(buildingID, buildingLevel).requirements) {
			if(r.requirementType==Requirement.RequirementType.PlayerLevel) {
				playerLevel = (int)r.level;
			}
		}//r
		return playerLevel;
	}
	
	public static bool IsLevelRequirementMet(uint buildingID, uint buildingLevel, int playerLevel) {
		// Met when the player is at or above the required level, e.g. a requirement of 3 passes
		// for 3 and 4.
		if(playerLevel >= GetRequiredPlayerLevel(buildingID, buildingLevel)) {
			return true;
		}
		return false;
	}
}
