/*
 * Routes per-building queries to UnitBuildings, ResourceBuildings or Decorations by BuildingType,
 * and counts placed buildings by scanning scene objects tagged VillageBuilding for a HouseScript.
 * Each switch falls back to a neutral value (level 1, requirement met, cost 0, empty name, time 0)
 * for any type not listed. The scene counts feed IsMoreBuildingsAllowed, which compares them with
 * AllowedBuildingAmount to decide whether another purchase is permitted.
 */
using UnityEngine;

public static class BuildingInformations
{
	/// <summary>
	/// Decorations take an int ID and ignore buildingLevel; any type not in the switch requires
	/// level 1.
	/// </summary>
	public static int GetRequiredPlayerLevel(BuildingType buildingType, uint buildingID, uint buildingLevel)
	{
		int result = 1;
		switch (buildingType)
		{
		case BuildingType.Unit:
			result = UnitBuildings.GetRequiredPlayerLevel(buildingID, buildingLevel);
			break;
		case BuildingType.Resource:
			result = ResourceBuildings.GetRequiredPlayerLevel(buildingID, buildingLevel);
			break;
		case BuildingType.Decoration:
			result = Decorations.GetRequiredPlayerLevel((int)buildingID);
			break;
		}
		return result;
	}

	public static bool IsLevelRequirementMet(BuildingType buildingType, uint buildingID, uint buildingLevel, int playerLevel)
	{
		bool result = true;
		switch (buildingType)
		{
		case BuildingType.Unit:
			result = UnitBuildings.IsLevelRequirementMet(buildingID, buildingLevel, playerLevel);
			break;
		case BuildingType.Resource:
			result = ResourceBuildings.IsLevelRequirementMet(buildingID, buildingLevel, playerLevel);
			break;
		case BuildingType.Decoration:
			result = Decorations.IsLevelRequirementMet((int)buildingID, playerLevel);
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 for every type, ID and player level, so IsMoreBuildingsAllowed permits a
	/// non-decoration only while none of it exists.
	/// </summary>
	public static int AllowedBuildingAmount(BuildingType buildingType, uint buildingID, int playerLevel)
	{
		return 1;
	}

	public static int CurrentBuildingAmount(BuildingType buildingType, uint buildingID)
	{
		int count = 0;
		// FindGameObjectsWithTag searches the whole scene on each call, so the cost grows with the
		// number of tagged objects. Tagged objects without a HouseScript are skipped.
		foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			HouseScript houseScript = gameObject.GetComponent<HouseScript>();
			if (houseScript != null && houseScript.type == buildingType && houseScript.buildingID == buildingID)
			{
				count++;
			}
		}
		return count;
	}

	public static int CurrentReadyBuildingAmount(BuildingType buildingType, uint buildingID)
	{
		int count = 0;
		foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			HouseScript houseScript = gameObject.GetComponent<HouseScript>();
			if (!(houseScript != null) || houseScript.type != buildingType || houseScript.buildingID != buildingID)
			{
				continue;
			}
			// A building still in construction counts only when its level is above 1. A level-1
			// building in construction is left out here, whereas CurrentBuildingAmount counts it.
			if (houseScript.state != BuildingState.InConstruction)
			{
				count++;
			}
			else if (houseScript.level > 1)
			{
				count++;
			}
		}
		return count;
	}

	public static bool IsMoreBuildingsAllowed(BuildingType buildingType, uint buildingID, int playerLevel)
	{
		bool result = false;
		// Example: with one building already placed, 1 + 1 = 2 exceeds the allowed 1, so the
		// result stays false unless the type is Decoration.
		if (CurrentBuildingAmount(buildingType, buildingID) + 1 <= AllowedBuildingAmount(buildingType, buildingID, playerLevel))
		{
			result = true;
		}
		// Decorations override the count check and are always allowed.
		if (buildingType == BuildingType.Decoration)
		{
			result = true;
		}
		return result;
	}

	public static int GetBuildingCost(BuildingType buildingType, int buildingID, int buildingLevel)
	{
		int result = 0;
		switch (buildingType)
		{
		case BuildingType.Unit:
			// The int arguments are cast to uint for unit and resource lookups. Decorations keep
			// the int ID and have a single cost with no levels.
			result = UnitBuildings.GetStatistics((uint)buildingID, (uint)buildingLevel).cost;
			break;
		case BuildingType.Resource:
			result = ResourceBuildings.GetStatistics((uint)buildingID, (uint)buildingLevel).cost;
			break;
		case BuildingType.Decoration:
			result = Decorations.GetDecorationInformation(buildingID).cost;
			break;
		}
		return result;
	}

	public static int GetBuildingBuildTime(BuildingType buildingType, int buildingID)
	{
		// Unit and resource times come from the first entry of Statistics, so this gives that
		// entry's time and not a later level's.
		return buildingType switch
		{
			BuildingType.Unit => UnitBuildings.GetBuildingInformation(buildingID).Statistics[0].buildingTime, 
			BuildingType.Resource => ResourceBuildings.GetBuildingInformation(buildingID).Statistics[0].buildingTime, 
			BuildingType.Decoration => Decorations.GetDecorationInformation(buildingID).buildingTime, 
			_ => 0, 
		};
	}

	public static string GetBuildingName(BuildingType buildingType, int buildingID)
	{
		string result = string.Empty;
		switch (buildingType)
		{
		case BuildingType.Unit:
			result = UnitBuildings.GetBuildingInformation(buildingID).displayName;
			break;
		case BuildingType.Resource:
			result = ResourceBuildings.GetBuildingInformation(buildingID).displayName;
			break;
		case BuildingType.Decoration:
			result = Decorations.GetDecorationInformation(buildingID).displayName;
			break;
		}
		return result;
	}

	/// <summary>
	/// Walks every level and keeps the last one that has a PlayerLevel requirement exactly equal to
	/// playerLevel. Example: if levels 2 and 3 both require player level 5, a player at 5 gets 3,
	/// while a player at 6 gets 0 unless some level requires exactly 6. Decorations always return
	/// 1.
	/// </summary>
	public static int GetBuildingMaxLevel(BuildingType buildingType, int buildingID, int playerLevel)
	{
		int result = 0;
		switch (buildingType)
		{
		case BuildingType.Unit:
		{
			// Statistics are fetched with level j + 1 because levels are numbered from 1 while the
			// loop index starts at 0.
			for (int j = 0; j < UnitBuildings.GetBuildingInformation(buildingID).LevelCount; j++)
			{
				foreach (Requirement requirement in UnitBuildings.GetStatistics((uint)buildingID, (uint)(j + 1)).requirements)
				{
					if (requirement.requirementType == Requirement.RequirementType.PlayerLevel && requirement.level == playerLevel)
					{
						result = j + 1;
					}
				}
			}
			break;
		}
		case BuildingType.Resource:
		{
			for (int i = 0; i < ResourceBuildings.GetBuildingInformation(buildingID).LevelCount; i++)
			{
				foreach (Requirement requirement in ResourceBuildings.GetStatistics((uint)buildingID, (uint)(i + 1)).requirements)
				{
					if (requirement.requirementType == Requirement.RequirementType.PlayerLevel && requirement.level == playerLevel)
					{
						result = i + 1;
					}
				}
			}
			break;
		}
		case BuildingType.Decoration:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the buildingID of the first unit building whose unitID matches, or 0 when none does.
	/// </summary>
	public static int GetBuildingIDByUnitID(int unitID)
	{
		foreach (UnitBuildingInformation buildingInformation in UnitBuildings.buildingInformations)
		{
			if (buildingInformation.unitID == unitID)
			{
				return buildingInformation.buildingID;
			}
		}
		return 0;
	}
}
