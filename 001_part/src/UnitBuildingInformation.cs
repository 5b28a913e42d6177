/*
 * Holds one unit-producing building: the unit it makes with its cost and speed fields, removal
 * data, footprint and per-level statistics. GetStatistics returns the entry whose level matches
 * exactly, or null. UnitBuildingStatistics holds one level's data, including maxUnits, and
 * BuildingTimeInMilliseconds multiplies buildingTime by 1000.
 */
using System.Collections.Generic;
using UnityEngine;

//Single unitbuilding information 
public class UnitBuildingInformation {
	public int buildingID = 0;
	public string displayName;
	public int unitID = 0;
	public int unitCost = 0;
	public float unitSpeedUpCost = 0.0f;
	public int unitProduceSpeed = 0;
	public int removeTime = 0;
	public int removeCost = 0;
	public string buildingInfo;
	public int xwidth = 0;
	public int zwidth = 0;
	/// <summary>
	/// Footprint cells, filled by UnitBuildings.CalculateBuildingForms from xwidth and zwidth.
	/// </summary>
	public List<Vector2> buildingForm = null;
	public List<UnitBuildingStatistics> levels = null;
	
	public UnitBuildingInformation() {
	}

	public List<UnitBuildingStatistics> Statistics { get{return levels;} set{levels = value;} }
	
	public int LevelCount {
		get {
			return levels.Count;
		}
	}//LevelCount
	
	public UnitBuildingStatistics GetStatistics(uint level) {
		foreach(UnitBuildingStatistics ubs in levels) {
			if(ubs.level==level) {
				return ubs;
			}
		}
		return null;
	}//GetStatistics(uint level)
}

//One level statistics
public class UnitBuildingStatistics {
	public int level = 0;
	public int buildingTime=0;
	public int cost=0;
	public int rewardedXP=0;
	public int maxUnits = 0;
	public List<Requirement> requirements = null;

	public UnitBuildingStatistics() {
	}
	
	public UnitBuildingStatistics(int _level, int _buildingTime, int _cost) {
		level = _level;
		buildingTime = _buildingTime;
		cost = _cost;
	}

	public int BuildingTimeInMilliseconds { get{return buildingTime*1000;} }
}
