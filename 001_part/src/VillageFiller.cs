/*
 * Seeds a new village by adding building entries through Buildings.AddBuilding: a resource
 * building with a line of roads, plus random decorations on a grid of points. GridPoint is a plain
 * value pair used to mark squares the random fill must avoid.
 */
using System.Collections.Generic;
using UnityEngine;

public struct GridPoint
{
	public int x;

	public int y;

	public GridPoint(int _x, int _y)
	{
		x = _x;
		y = _y;
	}
}
public class VillageFiller
{
	/// <summary>
	/// Decoration IDs DebugFill can pick from; one is drawn for each placed point.
	/// </summary>
	private static uint[] safeDecorationTypes = new uint[2] { 1u, 2u };

	private static List<GridPoint> reservedSquares;

	/// <summary>
	/// Builds a fresh list on each call, replacing any earlier one. The twelve points are the even
	/// squares with x from 14 to 20 and y from 14 to 18, all inside the 10-to-24 grid that
	/// DebugFill walks.
	/// </summary>
	public static void ReservePoints()
	{
		reservedSquares = new List<GridPoint>();
		reservedSquares.Add(new GridPoint(14, 18));
		reservedSquares.Add(new GridPoint(14, 16));
		reservedSquares.Add(new GridPoint(14, 14));
		reservedSquares.Add(new GridPoint(16, 18));
		reservedSquares.Add(new GridPoint(16, 16));
		reservedSquares.Add(new GridPoint(18, 18));
		reservedSquares.Add(new GridPoint(18, 16));
		reservedSquares.Add(new GridPoint(20, 16));
		reservedSquares.Add(new GridPoint(18, 14));
		reservedSquares.Add(new GridPoint(16, 14));
		reservedSquares.Add(new GridPoint(20, 14));
		reservedSquares.Add(new GridPoint(20, 18));
	}

	public static void Fill(int seed)
	{
		Debug.Log("Filling the village");
		// ReservePoints must run first, because DebugFill reads reservedSquares, which is null
		// before then.
		ReservePoints();
		DebugFill();
		InitialFill();
	}

	private static void InitialFill()
	{
		uint buildingID = 2u;
		// Places resource building ID 2 at (14,18), the first reserved point, so the random fill
		// never puts a decoration there.
		Buildings.AddBuilding(new ServerBuildingEntry(Buildings.GetHighestID(), 0uL, 14, 18, 0, (byte)BuildingType.Resource, buildingID, 1u, 0, 0u, 0, TimeHandler.CurrentMilliseconds, ResourceBuildings.GetBuildingInformation((int)buildingID).displayName, 0));
		// Roads use decoration ID 3 and run along y = 17 from x = 14 to 20, then at (16,18) and
		// (16,19).
		AddRoad(14, 17);
		AddRoad(15, 17);
		AddRoad(16, 17);
		AddRoad(17, 17);
		AddRoad(18, 17);
		AddRoad(19, 17);
		AddRoad(20, 17);
		AddRoad(16, 18);
		AddRoad(16, 19);
	}

	private static void AddRoad(int x, int y)
	{
		uint roadID = 3u;
		Buildings.AddBuilding(new ServerBuildingEntry(Buildings.GetHighestID(), 0uL, x, y, 0, (byte)BuildingType.Decoration, roadID, 1u, 0, 0u, 0, TimeHandler.CurrentMilliseconds, Decorations.GetDecorationInformation((int)roadID).displayName, 0));
	}

	private static void DebugFill()
	{
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				if (Random.Range(0, 1) != 0)
				{
					continue;
				}
				// i and j from 0 to 7 give x and y values of 10, 12, up to 24.
				int x = 10 + i * 2;
				int y = 10 + j * 2;
				// List.Contains on a struct compares x and y field by field, so a new GridPoint
				// matches a reserved one with the same values.
				if (!reservedSquares.Contains(new GridPoint(x, y)))
				{
					uint decorationID = safeDecorationTypes[Random.Range(0, safeDecorationTypes.Length)];
					// Integer Random.Range excludes its upper bound, so the angle is 0 to 8 and
					// the index above is 0 or 1.
					int angle = Random.Range(0, 9);
					Buildings.AddBuilding(new ServerBuildingEntry(Buildings.GetHighestID(), 0uL, x, y, angle, (byte)BuildingType.Decoration, decorationID, 1u, 0, 0u, 0, TimeHandler.CurrentMilliseconds, Decorations.GetDecorationInformation((int)decorationID).displayName, 0));
				}
			}
		}
	}
}
