/*
 * Data for a building's stats at each level and the other buildings, by type and level, that it
 * requires.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class BuildingRequirement
{
	public string buildingType = null;
	public int buildingLevel = 0;

	/// <summary>
	/// The parameterless constructor lets XmlSerializer create instances.
	/// </summary>
	public BuildingRequirement()
	{
		//Required for XMLSerializer
	}

	public BuildingRequirement(string buildingType, int buildingLevel)
	{
		this.buildingType = buildingType;
		this.buildingLevel = buildingLevel;
	}
}

public class BuildingStatsInfo
{
	public int							level					= 0;
	public int							buildingTime			= 0;
	public int							price					= 0;
	public int							spawnAmount				= 0;
	public List<BuildingRequirement>	Requirements			= null;

	public BuildingStatsInfo()
	{
		// Requirements starts as an empty list rather than null.
		Requirements = new List<BuildingRequirement>();
	}
}
