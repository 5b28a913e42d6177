/*
 * Holds one resource building's static data and its per-level statistics, as fetched by
 * ResourceBuildings. GetStatistics scans the levels for an exact level match and returns null if
 * none matches. ResourceBuildingStatistics holds one level's costs, output and requirements;
 * BuildingTimeInMilliseconds multiplies buildingTime by 1000, so 30 becomes 30000.
 */
using System.Collections.Generic;
using UnityEngine;

//Single ResourceBuilding information and all levels
public class ResourceBuildingInformation {
	public int buildingID = 0;
	public string displayName;
	public int removeTime = 0;
	public int removeCost = 0;
	public string buildingInfo;
	public string description;
	public int xwidth = 0;
	public int zwidth = 0;
	/// <summary>
	/// Footprint cells, filled by ResourceBuildings.CalculateBuildingForms from xwidth and zwidth.
	/// </summary>
	public List<Vector2> buildingForm = null;
	private List<ResourceBuildingStatistics> levels = null;

	public ResourceBuildingInformation() {
	}

	public List<ResourceBuildingStatistics> Statistics { get{return levels;} set{levels = value;} }
	
	public int LevelCount {
		get {
			return levels.Count;
		}
	}//LevelCount

	public ResourceBuildingStatistics GetStatistics(uint level) {
		foreach(ResourceBuildingStatistics rbs in levels) {
			if(rbs.level==level) {
				return rbs;
			}
		}
		return null;
	}//GetStatistics(uint level)
}

//One level statistics
public class ResourceBuildingStatistics {
	public int level = 0;
	public int buildingTime=0;
	public int cost=0;
	public int rewardedXP=0;
	public float generatingSpeed=0.0f;
	public float maxAmount=0.0f;
	public List<Requirement> requirements = null;		
	
	public ResourceBuildingStatistics() {
	}

	public ResourceBuildingStatistics(int _level, int _buildingTime, int _cost) {
		level = _level;
		buildingTime = _buildingTime;
		cost = _cost;
	}
	
	public int BuildingTimeInMilliseconds { get{return buildingTime*1000;} }
}
