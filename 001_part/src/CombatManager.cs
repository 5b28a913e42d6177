/*
 * Static combat state shared by all scripts: per-team unit lists, a global pause flag and a
 * counter that hands out unit numbers.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CombatManager {
	//Unit managing
	public static List<GameObject>[] units;
	public static List<GameObject> allUnits = new List<GameObject>();
	public static bool isInitialized = false;
	private static int unitNumbers = 0;

	public static Dictionary<UnitScript, Transform> gameObjectLocations = new Dictionary<UnitScript, Transform>();

	//Gameflow
	public static bool paused = false;

	/// <summary>
	/// Returns the value before incrementing, so the numbers after Initialize are 0, 1, 2 and so
	/// on.
	/// </summary>
	public static int GetUnitNumber () {
		unitNumbers += 1;
		return unitNumbers-1;
	}

	/// <summary>
	/// Resets the counter and builds four empty team lists; HealthBars reads lists 0 and 1.
	/// </summary>
	public static void Initialize () {
		unitNumbers = 0;
		units = new List<GameObject>[4];
		for (int i = 0; i < units.Length; i++) {
			units[i] = new List<GameObject>();
		}
		isInitialized = true;
	}
}
