/*
 * Places filler objects between adjacent road tiles of the village grid. CheckRoadTypes walks
 * every decoration whose name starts with "Road" and sets it to ID 3 and name "Road". For each
 * neighbouring road on the +x side, the +y side and, when the 2x2 block is full, the diagonal, it
 * puts a "Road A" prefab copy at the midpoint of the two tiles' world positions. Fillers live in
 * one static list that IsThereRoadFiller searches to avoid duplicates and ClearRoadFillers
 * empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadHandler
{
	/// <summary>
	/// Shared across calls until ClearRoadFillers runs; entries compare equal to null once Unity
	/// has destroyed their objects.
	/// </summary>
	private static List<GameObject> roadFillers = new List<GameObject>();
	
	public static void CheckRoadTypes(MicroVillageUI microVillageUI)
	{
		List<ServerBuildingEntry> modifiedBuildingEntries = new List<ServerBuildingEntry>();
		foreach (ServerBuildingEntry buildingEntry in Buildings.BuildingTable)
		{
			if (buildingEntry != null 
                && buildingEntry.buildingType == (byte)BuildingType.Decoration 
                && buildingEntry.buildingName != null 
                && buildingEntry.buildingName.StartsWith("Road"))
			{
                // fix variants
                uint previousId = buildingEntry.buildingID;
                // The entry is changed in place before its neighbours are checked; since
                // IsThereRoad matches any name starting with "Road", renamed and not yet renamed
                // tiles both count.
                buildingEntry.buildingID = 3;
                buildingEntry.buildingName = "Road"; 
                                
				// Only +x, +y and the +x+y diagonal are checked, so within one pass each adjacent
				// pair is handled once, from its lower-coordinate tile.
				if (IsThereRoad(buildingEntry.locationx + 1, buildingEntry.locationy))
				{
					Vector3 roadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx, buildingEntry.locationy));
				    Vector3 otherRoadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx + 1, buildingEntry.locationy));
                    // Midpoint of the two world positions: tiles at (0,0,0) and (2,0,4) give
                    // (1,0,2), which is skipped if a filler from an earlier call already sits
                    // there.
                    if (!IsThereRoadFiller(new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2)))
                    {
                        GameObject roadFiller = (GameObject)Object.Instantiate(microVillageUI.villageAssetLinker.GetVillagePrefabAsset("Road A").prefab,
                            new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2), Quaternion.identity);
                        // The copy keeps the prefab's look but loses its HouseScript component;
                        // Object.Destroy removes it at the end of the frame.
                        Object.Destroy(roadFiller.GetComponent<HouseScript>());
                        roadFillers.Add(roadFiller);
                    }
				}
				
				if (IsThereRoad(buildingEntry.locationx, buildingEntry.locationy + 1))
				{
					Vector3 roadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx, buildingEntry.locationy));
					Vector3 otherRoadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx, buildingEntry.locationy + 1));
                    if (!IsThereRoadFiller(new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2)))
                    {
                        GameObject roadFiller = (GameObject)Object.Instantiate(microVillageUI.villageAssetLinker.GetVillagePrefabAsset("Road A").prefab,
                            new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2), Quaternion.identity);
                        Object.Destroy(roadFiller.GetComponent<HouseScript>());
                        roadFillers.Add(roadFiller);
                    }
				}
				
				// Diagonal filler only when (x+1,y), (x,y+1) and (x+1,y+1) are all road, so a lone
				// diagonal neighbour gets none.
				if (IsThereRoad(buildingEntry.locationx + 1, buildingEntry.locationy + 1) &&
				    IsThereRoad(buildingEntry.locationx + 1, buildingEntry.locationy) &&
				    IsThereRoad(buildingEntry.locationx, buildingEntry.locationy + 1))
				{
					Vector3 roadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx, buildingEntry.locationy));
					Vector3 otherRoadPosition = microVillageUI.testGrid.GridToWorld(new Vector2(buildingEntry.locationx + 1, buildingEntry.locationy + 1));
                    if (!IsThereRoadFiller(new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2)))
                    {
                        GameObject roadFiller = (GameObject)Object.Instantiate(microVillageUI.villageAssetLinker.GetVillagePrefabAsset("Road A").prefab,
                            new Vector3((roadPosition.x + otherRoadPosition.x) / 2, (roadPosition.y + otherRoadPosition.y) / 2, (roadPosition.z + otherRoadPosition.z) / 2), Quaternion.identity);
                        Object.Destroy(roadFiller.GetComponent<HouseScript>());
                        roadFillers.Add(roadFiller);
                    }
				}

                if (buildingEntry.buildingID != previousId)
                    modifiedBuildingEntries.Add(buildingEntry);
			}
		}
	}
    
    /// <summary>
    /// Matches only on exact float equality; the same midpoint arithmetic gives the same values.
    /// </summary>
    public static bool IsThereRoadFiller(Vector3 position)
    {
        foreach (GameObject road in roadFillers)
        {
            if (road != null)
                if (road.transform.position.x == position.x && road.transform.position.y == position.y && road.transform.position.z == position.z)
                    return true;
        }
        return false;
    }
    
    /// <summary>
    /// Destroys every filler still alive and empties the list, so the next CheckRoadTypes starts
    /// fresh.
    /// </summary>
    public static void ClearRoadFillers()
    {
        foreach (GameObject road in roadFillers)
        {
            if (road != null)
                Object.Destroy(road);
        }
        
        roadFillers.Clear();
    }
    
    /// <summary>
    /// The casts truncate toward zero: (2.9, -0.5) is checked as tile (2, 0).
    /// </summary>
    public static bool IsThereRoad(float x, float y)
    {
        return IsThereRoad((int)x, (int)y);
    }
    
    /// <summary>
    /// Linear scan of BuildingTable, so CheckRoadTypes makes up to five scans per road tile.
    /// </summary>
    public static bool IsThereRoad(int x, int y)
    {
		foreach (ServerBuildingEntry buildingEntry in Buildings.BuildingTable)
		{
			if (buildingEntry.locationx == x &&
				buildingEntry.locationy == y &&
			    buildingEntry.buildingType == (byte)BuildingType.Decoration &&
			    buildingEntry.buildingName.StartsWith("Road"))
				return true;
		}
        return false;
    }
}
