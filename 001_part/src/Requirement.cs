using UnityEngine;

//Requirement to build or upgrade a building.
public class Requirement {
	public enum RequirementType {ResourceBuilding, UnitBuilding, AbilityBuilding, MageTower, PlayerXP, PlayerLevel}
	public RequirementType requirementType;
	public uint id;
	public uint level;

	public Requirement() {
	}
}
