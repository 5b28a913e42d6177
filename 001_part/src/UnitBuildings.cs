/*
 * Static catalog of unit buildings, fetched once from FetchXML under "unitBuildingInformation",
 * after which each building's footprint is filled. Unlike the resource catalog,
 * GetBuildingInformation does not load on demand, so it and GetStatistics return null until
 * LoadData has run. PlayerArmyInformation and PlayerLevels read buildingInformations directly.
 */
using System.Collections.Generic;
using UnityEngine;

//UnitBuildings information, list of perks.
public static class UnitBuildings {
	private static bool isDataLoaded = false;
	public static List<UnitBuildingInformation> buildingInformations = null;
	
	public static bool DataLoaded {get{return isDataLoaded;}}

	public static void LoadData() {
		if(!isDataLoaded) {
			buildingInformations = FetchXML.Fetch<List<UnitBuildingInformation>>("unitBuildingInformation");
			isDataLoaded = true;
			CalculateBuildingForms();
		}
	}
	
	public static void CalculateBuildingForms() {
		foreach(UnitBuildingInformation ui in buildingInformations) {
			ui.buildingForm = new List<Vector2>();
			// Fills an xwidth by zwidth grid of cell offsets, x outer, e.g. 2 by 2 gives
			// (0,0),(0,1),(1,0),(1,1).
			for(int x=0; x<ui.xwidth; x++) {
				for(int y=0; y<ui.zwidth; y++) {
					ui.buildingForm.Add(new Vector2(x, y));
				}//y
			}//x
		}//ui
	}
	
	public static int BuildingInformationCount {
		get {
			if(isDataLoaded) {
				return buildingInformations.Count;
			}
			return 0;
		}
	}//BuildingInformationCount
	
	public static UnitBuildingStatistics GetStatistics(uint buildingID, uint buildingLevel) {
		if(isDataLoaded) {
			foreach(UnitBuildingInformation ubi in buildingInformations) {
				if(ubi.buildingID==buildingID) {
					return ubi.GetStatistics(buildingLevel);
				}
			}
		}
		return null;
	}//GetStatistics
	
	public static UnitBuildingInformation GetBuildingInformation(uint buildingID) {
		return GetBuildingInformation((int)buildingID);
	}//GetBuildingInformation
	
	public static UnitBuildingInformation GetBuildingInformation(int buildingID) {
		if(isDataLoaded) {
			foreach(UnitBuildingInformation ubi in buildingInformations) {
				if(ubi.buildingID==buildingID) {
					return ubi;
				}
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
		if(playerLevel >= GetRequiredPlayerLevel(buildingID, buildingLevel)) {
			return true;
		}
		return false;
	}
}
