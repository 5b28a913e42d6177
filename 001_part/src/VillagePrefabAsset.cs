using System;
using UnityEngine;

/// <summary>
/// Prefab found either by type and id or by its name.
/// </summary>
[Serializable]
public class VillagePrefabAsset
{
	public BuildingType buildingType;

	public int buildingID;

	public string buildingName;

	public GameObject prefab;
}
