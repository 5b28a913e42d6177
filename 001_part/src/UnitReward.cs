using UnityEngine;

//Reward to be rewarded after production.
public class UnitReward {
	public int unitID = 0;
	public int amount = 0;

	public UnitReward() {
	}
}
