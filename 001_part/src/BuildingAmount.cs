/// <summary>
/// Record pairing a building type and ID with a count of them.
/// </summary>
public class BuildingAmount
{
	public BuildingType buildingType;

	public int buildingID;

	public int amount;
}
