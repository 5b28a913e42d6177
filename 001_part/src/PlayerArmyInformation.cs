/*
 * Static store of the player's units as (unitID, buildingID, unitAmount) entries, persisted as XML
 * under Application.persistentDataPath through SaveHandler. Every mutator sets isDirty, and Save
 * writes only when the store is dirty and SaveHandler allows saving. Reads either sum entries or
 * build new UnitInformation objects, so callers that edit results do not change the store.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlayerArmyInformation {
	static List<UnitInformation> units = new List<UnitInformation>();
	static bool isDirty = false;
	static string filePath = Application.persistentDataPath+"/armyInformation.xml";

	/// <summary>
	/// Round-robin counter shared by all unit IDs; it advances on every AddUnits(unitID, amount)
	/// call, whether or not units are added.
	/// </summary>
	static public int loop = 0;
	
	public static void LoadData() {
		// With no saved file yet, the current in-memory list is written out, creating the file.
		if(SaveHandler.FileExists(filePath)) {
			units = SaveHandler.ReadFromFile<List<UnitInformation>>(filePath);
		} else if(units!=null) {
			SaveHandler.WriteToFile<List<UnitInformation>>(units, filePath);
		}
	}
	
	public static void Save() {
		if(isDirty&&SaveHandler.isSavingAllowed) {
			SaveHandler.WriteToFile<List<UnitInformation>>(units, filePath);
			isDirty = false;
		}
	}

	public static void Clear() {
		units.Clear();
		isDirty = true;
	}

	//Get units for combat window
	public static List<UnitInformation> GetUnitGroupsForCombatWindow() {
		// Entries with the same unitID merge into one with buildingID 0, e.g. (1,10,3) and
		// (1,11,2) become (1,0,5).
		List<UnitInformation> groupedUnits = new List<UnitInformation>();
		//Sort same units to one group
		foreach(UnitInformation unit in units) {
			bool alreadyGrouped = false;
			foreach(UnitInformation groupedUnit in groupedUnits) {
				if(groupedUnit.unitID==unit.unitID) {
					groupedUnit.unitAmount+=unit.unitAmount;
					alreadyGrouped=true;
				}
			}
			if(!alreadyGrouped) {
				groupedUnits.Add(new UnitInformation(unit.unitID, 0, unit.unitAmount));
			}
		}
		//Add type of unit that is not in units, so it can be set.
		if(!WasThisMentioned(1, groupedUnits)) {
			groupedUnits.Insert(0, new UnitInformation(1, BuildingInformations.GetBuildingIDByUnitID(1), 0));
		} 
		if(!WasThisMentioned(2, groupedUnits)) {
			groupedUnits.Insert(1, new UnitInformation(2, BuildingInformations.GetBuildingIDByUnitID(2), 0));
		}
		if(!WasThisMentioned(6, groupedUnits)) {
			groupedUnits.Insert(2, new UnitInformation(6, BuildingInformations.GetBuildingIDByUnitID(6), 0));
		}
		if(!WasThisMentioned(5, groupedUnits)) {
			groupedUnits.Insert(3, new UnitInformation(5, BuildingInformations.GetBuildingIDByUnitID(5), 0));
		}
		
		//So that units are in right order
		UnRandomSort(ref groupedUnits);
		return groupedUnits;
	}

	/// <summary>
	/// Moves unit IDs 1, 2, 6 and 5 toward indices 0 to 3 in that order, each by one remove and one
	/// insert.
	/// </summary>
	static void UnRandomSort(ref List<UnitInformation> ui) {
		if(ui.Count!=0) {
			if(FindUnitID(1, ui)!=-1&&ui[0].unitID!=1) {
				UnitInformation temp = ui[FindUnitID(1, ui)];
				ui.RemoveAt(FindUnitID(1, ui));
				ui.Insert(0, temp);
			}
			if(FindUnitID(2, ui)!=-1&&ui[1].unitID!=2) {
				UnitInformation temp = ui[FindUnitID(2, ui)];
				ui.RemoveAt(FindUnitID(2, ui));
				ui.Insert(1, temp);
			}
			if(FindUnitID(6, ui)!=-1&&ui[1].unitID!=6) {
				UnitInformation temp = ui[FindUnitID(6, ui)];
				ui.RemoveAt(FindUnitID(6, ui));
				ui.Insert(2, temp);
			}
			if(FindUnitID(5, ui)!=-1&&ui[1].unitID!=5) {
				UnitInformation temp = ui[FindUnitID(5, ui)];
				ui.RemoveAt(FindUnitID(5, ui));
				ui.Insert(3, temp);
			}
		}
	}

	/// <summary>
	/// Index of the first entry with this unitID, or -1 when none matches.
	/// </summary>
	private static int FindUnitID(int id, List<UnitInformation> unitList) {
		for(int i=0; i<unitList.Count; i++) {
			if(unitList[i].unitID==id)
				return i;
		}
		return -1;
	}

	static bool WasThisMentioned(int unitID, List<UnitInformation> unitList) {
		bool mentioned = false;
		foreach(UnitInformation unit in unitList) {
			if(unitID==unit.unitID) {
				mentioned = true;
			}
		}
		return mentioned;
	}
	
	public static List<UnitInformation> GetUnits(int unitID) {
		List<UnitInformation> groupedUnits = new List<UnitInformation>();
		foreach(UnitInformation unit in units) {
			if(unit.unitID == unitID) {
				groupedUnits.Add(new UnitInformation(unit.unitID, unit.buildingID, unit.unitAmount));
			}
		}
		return groupedUnits;
	}
	
	//Units are added from production
	public static int AddUnits(int unitID, int amount) {
		//Building buildingID reservation round robin
		List<UnitInformation> buildings = GetUnits(unitID);
		int buildingID = 0;
		if(buildings.Count>0) {
			buildingID = buildings[loop%buildings.Count].buildingID;
		}		
		loop++;
		
		// Units are added only if some entry for unitID already holds at least amount. Otherwise
		// nothing changes and 0 is returned, as also happens for a unit ID with no entries.
		foreach(UnitInformation ui in units) {
			if(ui.unitID == unitID) {
				if(ui.unitAmount>=amount) {
					AddUnits(unitID, buildingID, amount);
					isDirty = true;
					return buildingID;
				}
			}
		}
		return 0;
	}

	public static void AddUnits(int unitID, int buildingID, int amount) {
		bool entryFound = false;
		// Every entry matching both IDs receives the amount; a new entry is appended only when
		// none matched.
		foreach(UnitInformation ui in units) {
			if(ui.unitID == unitID && ui.buildingID == buildingID) {
				ui.unitAmount+=amount;
				entryFound = true;
			}
		}
		if(!entryFound) {
			units.Add(new UnitInformation(unitID, buildingID, amount));
		} 
		// Walks backwards so removing entries at zero or below does not skip the next one; a
		// negative amount can therefore empty and drop an entry.
		for(int i=units.Count-1; i>-1; i--) {
			if(units[i].unitAmount<=0) {
				units.Remove(units[i]);
			}
		}
		isDirty = true;
	}

	//UnitAmountChange EventCheck
	public static void CheckQuestUnitStuff(int unitID) { //QuestUpdate
		//Unit changed
		if(unitID!=0) {
			// unitID 0 skips the per-unit event; the army-size total is sent on every call.
			QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNIT_AMOUNT, unitID, GetUnitAmount(unitID));
		}
		//ArmySize always changed
		QuestComInterface.SendEvent(QuestComInterface.GameEvent.ARMY_SIZE, GetArmySize());
	}

	//Utilities
	public static int GetUnitAmount(int unitID) {
		int ret = 0;
		foreach(UnitInformation ui in units) {
			if(ui.unitID==unitID) {
				ret += ui.unitAmount;
			}
		}
		return ret;
	}

	public static int GetArmySize() {
		int ret = 0;
		foreach(UnitInformation ui in units) {
			ret += ui.unitAmount;
		}
		return ret;
	}
	
	/// <summary>
	/// Returns the amount of the first entry for this building only, or 0 if none.
	/// </summary>
	public static int GetUnitsInBuilding(int buildingID) {
		foreach(UnitInformation ui in units) {
			if(ui.buildingID==buildingID) {
				return ui.unitAmount;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Reads UnitBuildings.buildingInformations, which must already be loaded; returns the first
	/// producing building's ID, or 0.
	/// </summary>
	public static int GetBuildingIDWithUnitID(int unitID) {
		foreach(UnitBuildingInformation ubi in UnitBuildings.buildingInformations) {
			if(ubi.unitID==unitID) {
				return ubi.buildingID;
			}
		}
		return 0;
	}
}
