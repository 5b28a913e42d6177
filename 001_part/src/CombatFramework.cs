using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CombatFramework : MonoBehaviour {
	//Gameflow
	public bool paused;
	public bool displayBuyMenu;

	//Waves & Spawning
	public float waveTime;
	[HideInInspector] public float waveTimer;
	public float energySpawnCalculator;
	public int waveCount;
	public int unitsLaunched;
	GameObject enemyBase;
	GameObject playerBase;
	UnitPrefabContainer prefabContainer;
	
	//Player Energy
	public int energy = 30;
	public int maxEnergy = 30;
	public float secondsPerEnergy = 1;
	private float energyTimer;
	
	//End
	public bool gameEnded;
	public bool playerWon;
	
	/// <summary>
	/// Config values are copied here, then waveTimer starts at the configured waveLenght, so the
	/// first wave fires on the first unpaused frame.
	/// </summary>
	void Awake () {
		CombatManager.Initialize ();
		CombatUnitInformations.LoadData ();
		PlayerArmyInformation.LoadData ();

		energy = CombatConfigurations.CurrentCombatInfo.playerStartEnergy;
		secondsPerEnergy = CombatConfigurations.CurrentCombatInfo.secondsPerEnergy;
		maxEnergy = CombatConfigurations.CurrentCombatInfo.playerMaxEnergy;
		waveTime = CombatConfigurations.CurrentCombatInfo.waveLenght;
		waveTimer = waveTime;
	}

	// Use this for initialization
	void Start () {
		//Assign base variables (Used for wave generation & pausing
		GameObject[] bases = GameObject.FindGameObjectsWithTag ("CombatBase");
		// Every CombatBase without enemyBase set becomes playerBase; with more than two bases the
		// last one found wins.
		for (int i = 0; i < bases.Length; i++) {
			if (bases[i].GetComponent<BaseScript>().enemyBase) {
				enemyBase = bases[i];
			} else
				playerBase = bases[i];
		}

		//Assign base Health
		enemyBase.GetComponent<BaseScript> ().health = CombatConfigurations.CurrentCombatInfo.baseHealthEnemy;
		enemyBase.GetComponent<BaseScript> ().maxHealth = CombatConfigurations.CurrentCombatInfo.baseHealthEnemy;
		playerBase.GetComponent<BaseScript> ().health = CombatConfigurations.CurrentCombatInfo.baseHealthPlayer;
		playerBase.GetComponent<BaseScript> ().maxHealth = CombatConfigurations.CurrentCombatInfo.baseHealthPlayer;

		prefabContainer = GameObject.FindGameObjectWithTag ("UnitPrefabContainer").GetComponent<UnitPrefabContainer>();
	}
	
	// Update is called once per frame
	void Update () {
		//Wave spawning & energy regeneration, also does pausing
		if (!CombatManager.paused) {
			// Both timers only advance while CombatManager.paused is false, so the buy menu
			// freezes energy and waves.
			waveTimer += Time.deltaTime;
			energyTimer += Time.deltaTime;
			if (energyTimer >= secondsPerEnergy) {
				// Subtracting instead of zeroing keeps the overshoot, so frame jitter does not
				// slow regeneration; at most one energy is gained per frame.
				energyTimer -= secondsPerEnergy;
				if (energy < maxEnergy)
					energy += 1;
			}
			// waveTimer is not reset here; it stays at or above waveTime, so a new wave spawns on
			// every unpaused frame until something else lowers it.
			if (waveTimer >= waveTime) {
				CombatManager.paused = true;
				displayBuyMenu = true;
				AddEnemyUnits ();
				// Resets the formation counter so the next wave starts again at the front row.
				unitsLaunched = 0;
			}

			//End the game when base is destroyed
			if (playerBase.GetComponent<BaseScript> ().health <= 0) {
				// This sets the local paused field, not CombatManager.paused, so Update keeps
				// running after the game ends.
				paused = true;
				gameEnded = true;
				playerWon = false;
			}
			if (enemyBase.GetComponent<BaseScript> ().health <= 0) {
				paused = true;
				gameEnded = true;
				playerWon = true;
			}
		}
	}

	void AddEnemyUnits () {
		// An empty list still advances waveCount, so a wave with no units is skipped rather than
		// retried.
		List<UnitInformation> unitsToSpawn = CombatConfigurations.GetWave (waveCount);
		if (unitsToSpawn.Count != 0) {
			foreach (UnitInformation unitInfo in unitsToSpawn) {
				for (int i = 0; i < unitInfo.unitAmount; i++) {
					//Calculate the position to spawn the unit at, layer behind base
					float xPosition = ((unitsLaunched%7+1)/2)*(1.5f);
					// The row is unitsLaunched/7 in integer division, 1.5 apart: units 0-6 row 0,
					// 7-13 row 1.
					float zPosition = Mathf.RoundToInt(unitsLaunched/7)*(1.5f);
					// Odd slots within a row of seven are mirrored to the left: slot 1 goes to
					// -1.5, slot 2 stays at +1.5.
					if ((((float)unitsLaunched%7) + 1) % 2 == 0) {
						xPosition *= -1;
					}
					//Instantiate and set unit to correct team (calculate range)
					GameObject newUnit = (GameObject)Instantiate (prefabContainer.prefabInformations[unitInfo.unitID-1].unitPrefab,
					                                              new Vector3 (enemyBase.transform.position.x+xPosition, 0, enemyBase.transform.position.z+zPosition-2), Quaternion.identity);
					// Enemy visuals are turned 180 degrees to face the player's side.
					newUnit.transform.FindChild("Visuals").transform.Rotate (new Vector3(0, 180, 0));
					UnitScript script = newUnit.GetComponent<UnitScript>();
					script.SetStats (CombatUnitInformations.GetUnitInformation(unitInfo.unitID));
					script.team = 1;
					unitsLaunched++;
				}
			}
		}
		waveCount += 1;
	}
}
