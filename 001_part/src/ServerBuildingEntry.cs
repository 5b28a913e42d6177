/*
 * Serializable record describing one placed building as plain data: its identifiers, grid
 * position, rotation, type and level, cycle number and state, a modification value, a name and a
 * built flag. The empty constructor lets a deserializer create an instance, and the other
 * constructor fills the fields from its arguments.
 */
using UnityEngine;
using System;

[Serializable]
public class ServerBuildingEntry
{
    /// <summary>
    /// Neither constructor changes this, so a newly built entry carries version 1 unless the field
    /// is set later.
    /// </summary>
    public int binaryVersion = 1;

    public ulong id;
    public ulong account;
    public int locationx;
    public int locationy;
    public int rotation;
    public byte buildingType;
    public uint buildingID;
    public uint buildingLevel;
    public byte cycleNumber;
    public byte state;
    public ulong modified;
    public string buildingName;
    public int playerBuilt;

    public ServerBuildingEntry() { }

    public ServerBuildingEntry(ulong _id, ulong _account, int _locationx, int _locationy, int _rotation, byte _buildingType, uint _buildingID, uint _buildingLevel, byte _cycleNumber, uint _abilityType, byte _state, ulong _modified, string _buildingName, int _playerBuilt)
    {
        this.id = _id;
        this.account = _account;
        this.locationx = _locationx;
        this.locationy = _locationy;
        this.rotation = _rotation;
        this.buildingType = _buildingType;
        this.buildingID = _buildingID;
        this.buildingLevel = _buildingLevel;
        this.cycleNumber = _cycleNumber;
        this.state = _state;
        this.modified = _modified;
        this.buildingName = _buildingName;
        this.playerBuilt = _playerBuilt;
    }
}
