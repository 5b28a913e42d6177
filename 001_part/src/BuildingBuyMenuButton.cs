/*
 * Serializable data for one entry in a building purchase menu: price, stats, build time, and
 * whether the player's level and the building's current count allow buying it.
 */
using System;

[Serializable]
public class BuildingBuyMenuButton
{
	public float rate;

	public float capacity;

	public float cost;

	public string name;

	public string info;

	public BuildingType buildingType;

	public int id;

	public long buildTime;

	public bool levelRequirementMet;

	public bool comingSoon;

	public bool moreAllowed;

	public int maxAmount;

	public int currentAmount;

	public BuildingBuyMenuButton()
	{
	}

	/// <summary>
	/// Copies each argument into the field of the same name. The parameter order differs from the
	/// field order, so match arguments by name; comingSoon is always reset to false.
	/// </summary>
	public BuildingBuyMenuButton(string name, string info, float cost, BuildingType buildingType, int id, bool levelRequirementMet, bool moreAllowed, int maxAmount, int currentAmount, float rate, float capacity, long buildTime)
	{
		this.name = name;
		this.info = info;
		this.rate = rate;
		this.capacity = capacity;
		this.cost = cost;
		this.buildingType = buildingType;
		this.id = id;
		this.buildTime = buildTime;
		this.levelRequirementMet = levelRequirementMet;
		this.moreAllowed = moreAllowed;
		this.maxAmount = maxAmount;
		this.currentAmount = currentAmount;
		comingSoon = false;
	}
}
