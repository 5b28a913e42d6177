/*
 * Loads the unit stat list once from the unitInformation data and answers lookups by unit ID.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Collections.Generic;

public static class CombatUnitInformations {
	static List<CombatUnitInformation> unitInformations = new List<CombatUnitInformation>();
	static bool isDataLoaded = false;
	static public bool DataLoaded {
		get { return isDataLoaded; }
	}
	public static string hash;

	/// <summary>
	/// Once the flag is set, later calls do nothing, so the list is loaded a single time.
	/// </summary>
	public static void LoadData () {
		if (!isDataLoaded) {
			unitInformations = FetchXML.Fetch<List<CombatUnitInformation>>("unitInformation");
			isDataLoaded = true;
		}
	}

	/// <summary>
	/// Linear scan that returns the first match, or null for an unknown ID or before LoadData has
	/// filled the list.
	/// </summary>
	public static CombatUnitInformation GetUnitInformation (int unitID) {
		foreach (CombatUnitInformation info in unitInformations) {
			if (info.unitID == unitID) {
				return info;
			}
		}
		return null;
	}
}
