using System;
using UnityEngine;

/// <summary>
/// Icon texture found by name; its type and id fields are not used for lookup.
/// </summary>
[Serializable]
public class VillageIcon
{
	public BuildingType type;

	public int buildingID;

	public Texture2D texture;

	public string name;
}
