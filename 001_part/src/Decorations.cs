/*
 * Loads the decoration list on first use, then answers lookups and player-level checks against it
 * by linear search.
 */
using System.Collections.Generic;

public static class Decorations
{
	private static bool isDataLoaded;

	public static List<DecorationInformation> decorationInformations = null;

	public static string hash;

	public static bool DataLoaded => isDataLoaded;

	/// <summary>
	/// Guarded by isDataLoaded, so the fetch runs at most once. Every lookup calls this first, so
	/// no explicit load is needed beforehand.
	/// </summary>
	public static void LoadData()
	{
		if (!isDataLoaded)
		{
			decorationInformations = FetchXML.Fetch<List<DecorationInformation>>("decorationInformation");
			isDataLoaded = true;
		}
	}

	public static DecorationInformation GetDecorationInformation(uint buildingID)
	{
		return GetDecorationInformation((int)buildingID);
	}

	public static DecorationInformation GetDecorationInformation(int buildingID)
	{
		LoadData();
		foreach (DecorationInformation decorationInformation in decorationInformations)
		{
			if (decorationInformation.buildingID == buildingID)
			{
				return decorationInformation;
			}
		}
		// Returns null when no entry has the ID; with duplicate IDs the first entry wins.
		return null;
	}

	/// <summary>
	/// Starts at 1 and takes the level of the last PlayerLevel requirement in the list, so a
	/// decoration with no such requirement needs level 1.
	/// </summary>
	public static int GetRequiredPlayerLevel(int buildingID)
	{
		int result = 1;
		foreach (Requirement requirement in GetDecorationInformation(buildingID).requirements)
		{
			if (requirement.requirementType == Requirement.RequirementType.PlayerLevel)
			{
				result = (int)requirement.level;
			}
		}
		return result;
	}

	public static bool IsLevelRequirementMet(int buildingID, int playerLevel)
	{
		if (playerLevel >= GetRequiredPlayerLevel(buildingID))
		{
			return true;
		}
		return false;
	}
}
