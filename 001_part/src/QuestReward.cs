/*
 * Serializable quest reward: a reward kind with id and amount.
 */
using UnityEngine;



[System.Serializable]
public class QuestReward
{
	public RewardType rewardType;
	public int id;
	public int amount;
	
	public enum RewardType
	{
		CURRENCY,
		PREMIUM,
		IRON,
		WOOD,
		EXPERIENCE,
		UNIT
	}
}
