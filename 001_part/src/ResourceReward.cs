using UnityEngine;

//Reward to be rewarded after production.
public class ResourceReward {
	/// <summary>
	/// Kinds of reward given after production.
	/// </summary>
	public enum ResourceType {Currency, Experience, Wood, Iron, Premium}
	public ResourceType resourceType = ResourceType.Currency;
	public int amount = 0;

	public ResourceReward() {
	}
}
