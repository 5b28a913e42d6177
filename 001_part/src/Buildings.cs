/*
 * Keeps the player's buildings as a static list of ServerBuildingEntry records. The list is loaded
 * from an XML file in the persistent data folder or, when none exists, seeded with the starting
 * village. Most changes edit entries in place and raise isDirty, and placement changes recompute
 * road types. Save writes the list only when dirty and saving is allowed. Entries are found by
 * linear search on id, and only the BuildingTable property calls Load, so other methods expect the
 * table to be loaded already.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.IO;

public class Buildings {
    #region Buildingtable

    #region private Data
    private static List<ServerBuildingEntry> buildingTable; //the table
    private static bool isLoaded = false; //flags if building table is already loaded
    private static bool isDirty = false;

    //Filename and Path
    private static string filePath = Application.persistentDataPath + "/serverBuildingTable.xml";
    #endregion

    #region Idhandling
    /// <summary>
    /// Kept one above the largest loaded id. GetHighestID increments before returning, so with
    /// loaded ids 3 and 7 this holds 8 and the next new building gets 9.
    /// </summary>
    public static ulong highestId = 0; // highest ID of all buildings

    public static ulong GetHighestID() {
        highestId++;
        return highestId;
    }
    #endregion

    #region public Properties
    /// <summary>
    /// Loads on demand and returns a read-only view, so callers cannot add or remove entries.
    /// </summary>
    public static ReadOnlyCollection<ServerBuildingEntry> BuildingTable {
        get {
            Load();
            return buildingTable.AsReadOnly();
        }
    }
    #endregion

    #region functions

    /// <summary>
    /// Empties the table in place, or creates it if never loaded; does not raise isDirty.
    /// </summary>
    public static void Clear() {
        if (buildingTable != null)
            buildingTable.Clear();
        else
            buildingTable = new List<ServerBuildingEntry>();
    }

    /// <summary>
    /// With a file, reads it and moves highestId past every id. Without one, the first call creates
    /// the starting village and marks it dirty so Save writes it. If isDirty is already set,
    /// nothing happens and isLoaded stays false.
    /// </summary>
    public static void Load() {
        if (!isLoaded) {
            if (SaveHandler.FileExists(filePath)) {
                buildingTable = SaveHandler.ReadFromFile<List<ServerBuildingEntry>>(filePath);


                foreach (ServerBuildingEntry entry in buildingTable)
                    if (entry.id >= highestId)
                        highestId = entry.id + 1;

                isLoaded = true;
            } else {
                if (!isDirty) {
                    isDirty = true;
                    isLoaded = true;

                    buildingTable = new List<ServerBuildingEntry>();
                    VillageFiller.Fill(1234);

                }
            }
        }
    }

    public static void Save() {
        // Also skips when the table was never created.
        if (isDirty && SaveHandler.isSavingAllowed && (buildingTable != null)) {
            SaveHandler.WriteToFile(buildingTable, filePath);
            isDirty = false;
        }
    }

    /// <summary>
    /// Uses the last entry with that id and sets its name from the matching decoration, unit or
    /// resource catalogue; any other type gets "Unknown".
    /// </summary>
    public static void FixName(ulong _id) {
        ServerBuildingEntry tmpEntry = null;
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id)
                tmpEntry = entry;
        }

        if (tmpEntry != null) {
            string buildingName = "Unknown";

            switch ((BuildingType)tmpEntry.buildingType) {
                case BuildingType.Decoration:
                    buildingName = Decorations.GetDecorationInformation((int)tmpEntry.buildingID).displayName;
                    break;
                case BuildingType.Unit:
                    buildingName = UnitBuildings.GetBuildingInformation((int)tmpEntry.buildingID).displayName;
                    break;
                case BuildingType.Resource:
                    buildingName = ResourceBuildings.GetBuildingInformation((int)tmpEntry.buildingID).displayName;
                    break;
            }

            tmpEntry.buildingName = buildingName;
            isDirty = true;
        }
    }

    ///<summary>
    /// Add a building with <paramref name="_buildingType"/> to the
    /// buildingtable of the user and save it upon success.
    ///
    /// Returns the id of the new building.
    ///</summary>
    public static ulong AddBuilding(int _locationx, int _locationy, int _rotation, BuildingType _buildingType,
        uint _buildingID, uint _buildingLevel, string _buildingName, int _playerBuilt) {
        // Road types are recomputed after the entry is added, so the new building is included.
        ulong newid = GetHighestID();

        buildingTable.Add(new ServerBuildingEntry(newid, 0, _locationx, _locationy,
            _rotation, (byte)_buildingType, _buildingID, _buildingLevel, 0, 0, 1,
            TimeHandler.CurrentMilliseconds, _buildingName,
            _playerBuilt)
            );

        RoadHandler.CheckRoadTypes(GlobalUIManager.microVillageUI);

        isDirty = true;

        return newid;
    }

    /// <summary>
    /// Adds a prepared entry as is; its id is not checked and highestId is not updated.
    /// </summary>
    public static void AddBuilding(ServerBuildingEntry sbe) {
        buildingTable.Add(sbe);
        isDirty = true;
    }

    ///<summary>
    /// Move a building around on the map.
    ///</summary>
    public static void MoveBuilding(ulong _id, int _locationx, int _locationy, int _rotation) {
        // No break: every entry with the id moves, and road fillers are cleared and recomputed for
        // each.
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                entry.locationx = _locationx;
                entry.locationy = _locationy;
                entry.rotation = _rotation;

                RoadHandler.ClearRoadFillers();
                RoadHandler.CheckRoadTypes(GlobalUIManager.microVillageUI);

                isDirty = true;
            }
        }
    }

    ///<summary>
    /// Remove a building from the map.
    ///</summary>
    public static void RemoveBuilding(ulong _id) {
        // Takes the last entry with that id.
        ServerBuildingEntry entryToRemove = null;
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                entryToRemove = entry;
            }
        }

        if (entryToRemove != null) {
            buildingTable.Remove(entryToRemove);

            RoadHandler.ClearRoadFillers();
            RoadHandler.CheckRoadTypes(GlobalUIManager.microVillageUI);

            // Type value 1 is the one CalculateProducationRate counts. The rate is sent after
            // removal, so it covers only the buildings left.
            if (entryToRemove.buildingType == 1) {
                QuestComInterface.SendEvent(QuestComInterface.GameEvent.PRODUCTION_RATE, (int)CalculateProducationRate());
            }

            isDirty = true;
        }
    }

    ///<summary>
    /// Speeds up a producing building by one cycle.
    ///</summary>
    public static bool SpeedUp(ulong _id) {
        // Maps state 1 to 0 and state 2 to 3, stamping the time and logging an analytics event.
        // State 4 only saves and returns true, and other states return false. The entry is marked
        // dirty before the premium check, which only requires at least one premium to be held.
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                isDirty = true;

                if (Account.GetResourceAmount(ResourceReward.ResourceType.Premium) < 1)
                    return false;

                if (entry.state == 1)					//IN CONSTRUCTION
                {
                    ChangeBuildingState(entry.id, 0);
                } else if (entry.state == 2)				//PRODUCING
                {
                    ChangeBuildingState(entry.id, 3);
                } else if (entry.state == 4                  //WORK_IN_PROGRESS
                            ) {
                    Save();
                    return true;
                } else
                    return false;

                FlurryAgent.Instance.logCustomEvent("SpeedUp");
                return true;
            }
        }
        return false;
    }

    ///<summary>
    /// Starts a cycle for a given building.
    ///</summary>
    public static bool StartCycle(ulong _id, byte _cycleNumber) {
        // Puts the building into state 2 with the given cycle count and stamps the time; returns
        // false when the id is unknown.
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                entry.state = 2; //2 = PRODUCING
                entry.cycleNumber = _cycleNumber;
                entry.modified = TimeHandler.CurrentMilliseconds;
                isDirty = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds one cycle without touching state or time.
    /// </summary>
    public static bool AddCycle(ulong _id) {
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                entry.cycleNumber += 1;
                isDirty = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passes the building's unit type and cycle count to the army and to quests, then returns the
    /// building to state 0 with no cycles.
    /// </summary>
    public static bool CollectUnits(ulong _id) {
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                Debug.Log("CollectReward");

                PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation(
                    (int)entry.buildingID).unitID, (int)entry.id, entry.cycleNumber);
                QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNIT_COLLECTED,
                    UnitBuildings.GetBuildingInformation((int)entry.buildingID).unitID,
                    entry.cycleNumber);
                entry.cycleNumber = 0;
                entry.state = 0; //CONSTRUCTED
                isDirty = true;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 for an unknown id too.
    /// </summary>
    public static int CycleNumber(ulong _id) {
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                return entry.cycleNumber;
            }
        }
        return 0;
    }

    ///<summary>
    /// Returns an entry for the specified building, returns
    /// false on error.
    ///</summary>
    public static bool GetBuilding(ulong _id, out ServerBuildingEntry buildingEntry) {
        // The read-only view blocks list changes only; the returned entry is the stored object, so
        // edits to it change the table.
        foreach (ServerBuildingEntry entry in buildingTable.AsReadOnly()) {
            if (entry.id == _id) {
                buildingEntry = entry;
                return true;
            }
        }
        buildingEntry = null;
        return false;
    }

    ///<summary>
    /// Sets the modification time of the building entry.
    ///</summary>
    public static bool SetModified(ulong _id, ulong time) {
        // Stamps the first matching entry with the given time rather than the current one.
        foreach (ServerBuildingEntry entry in buildingTable.AsReadOnly()) {
            if (entry.id == _id) {
                entry.modified = time;
                isDirty = true;

                return true;
            }
        }
        return false;
    }

    public static void ChangeBuildingState(ulong _id, byte _state) {
        // No break: updates every entry with the id.
        foreach (ServerBuildingEntry entry in buildingTable) {
            if (entry.id == _id) {
                entry.state = _state;
                entry.modified = TimeHandler.CurrentMilliseconds;
                isDirty = true;
            }
        }
    }

    /// <summary>
    /// For each type-1 building, divides 1 by the generatingSpeed from its statistics (second
    /// argument 1) and multiplies by 3600, truncating each result to a whole number. Speeds 2 and 7
    /// give 1800 + 514 = 2314.
    /// </summary>
    public static float CalculateProducationRate() {
        float resourcesPerHour = 0;

        foreach (ServerBuildingEntry building in buildingTable) {
            if (building.buildingType == 1) {
                resourcesPerHour += (int)(1f /
                    ResourceBuildings.GetStatistics(building.buildingID,
                    1).generatingSpeed * 3600f);
            }

        }

        return resourcesPerHour;
    }

    #endregion

    #endregion
}

//class describing one building
public class BuildingInfo {
    public int x;
    public int y;
    public int houseNumber;
    public string houseType;
    public int houseLevel;
    public bool inConstruction;

    public BuildingInfo (int x, int y, string houseType, int houseNumber, int houseLevel, bool inConstruction) {
        this.x = x;
        this.y = y;
        this.houseType = houseType;
        this.houseLevel = houseLevel;
        this.inConstruction = inConstruction;
        this.houseNumber = houseNumber;
    }

    /// <summary>
    /// Leaves houseNumber at 0 and inConstruction false.
    /// </summary>
    public BuildingInfo(int x, int y, string houseType, int houseLevel) {
        this.x = x;
        this.y = y;
        this.houseType = houseType;
        this.houseLevel = houseLevel;
    }

    /// <summary>
    /// Leaves houseType null, the other numbers at 0 and inConstruction false.
    /// </summary>
    public BuildingInfo(int x, int y) {
        this.x = x;
        this.y = y;
    }
}
