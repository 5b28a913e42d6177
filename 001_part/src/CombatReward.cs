/*
 * Pairs a resource type with an amount to grant.
 */
using UnityEngine;

public class CombatReward {
	public ResourceReward.ResourceType rewardType;
	public int amount;
}
