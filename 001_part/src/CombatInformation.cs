/*
 * Holds one level's combat settings and rewards. Waves are kept as a single comma-separated string
 * and split again on each use, and rewards are passed on to the account by resource type.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;

public class CombatInformation {
	public int levelNumber;
	public int baseHealthEnemy;
	public int baseHealthPlayer;
	public int playerStartEnergy;
	public int playerMaxEnergy;
	public float waveLenght;
	public float secondsPerEnergy;
	public float unitReturnRate;

	public int rewardedCurrency;
	public int rewardedPremium;
	public int rewardedExperience;

	public int fullRewardAtWave;
	public int normalRewardAtWave;

	public string inputWaves;

	/// <summary>
	/// Splits inputWaves on commas and returns the entry at waveIndex. For example, with "a,b"
	/// index 1 gives "b", and index 2 falls past the end and returns "T".
	/// </summary>
	public string GetWaveName (int waveIndex) {
		string[] waveNames = inputWaves.Split(',');
		if (waveNames.Length > waveIndex)
			return waveNames [waveIndex];
		else
			return "T";
	}
	/// <summary>
	/// Re-splits inputWaves on each read, so an empty string still counts as one wave.
	/// </summary>
	public int WaveCount {
		get {
			return inputWaves.Split(',').Length;
		}
	}

	/// <summary>
	/// Experience is logged but never passed to AddReward here, so only currency and premium reach
	/// the account.
	/// </summary>
	public void GiveRewards () {
		Debug.Log ("Rewarding player with: " + rewardedCurrency + " Gold, " + rewardedPremium + " Premium, " + rewardedExperience + " Experience.");
		AddReward (ResourceReward.ResourceType.Currency, rewardedCurrency);
		AddReward (ResourceReward.ResourceType.Premium, rewardedPremium);
	}
	/// <summary>
	/// Experience is dropped here; every other type goes to Account.AddResource.
	/// </summary>
	void AddReward (ResourceReward.ResourceType type, int amount) {
		if (type == ResourceReward.ResourceType.Experience)
			return;
		else
			Account.AddResource (type, amount);
	}
}
