/*
 * Serializable quest prerequisite: a requirement kind plus id and level values.
 */
using UnityEngine;



[System.Serializable]
public class QuestRequirement
{
	public RequirementType requirementType;
	public int id;
	public int level;
	
	public enum RequirementType
	{
		NONE,
		QUEST_COMPLETED,
		UNITBUILDING_BUILT,
		RESOURCEBUILDING_BUILT,
		LEVEL_REACHED
	}
}
