/// <summary>
/// Holds one building record and fills records from a flat string array, ten values per record in
/// the field order below; only the last value, modified, is read as a long.
/// </summary>
public class Building
{
	public int id;
	public int locationX;
	public int locationY;
	public int rotation;
	public int buildingType;
	public int buildingID;
	public int buildingLevel;
	public int cycleNumber;
	public int state;
	public long modified;
	
	public static Building[] Parse(string[] values)
	{
		// The result has Length/10 slots and each pass reads a whole group of ten, so the input is
		// expected in complete groups; 20 values give two buildings.
		Building[] buildings = new Building[ values.Length / 10 ];
	
		int i = 0;
		int j = 0;
	
		while ( i < values.Length - 1 )
		{
			buildings[j] = new Building();
            buildings[j].id = int.Parse( values[i++] );
			buildings[j].locationX = int.Parse( values[i++] );
			buildings[j].locationY = int.Parse( values[i++] );
			buildings[j].rotation = int.Parse( values[i++] );
			buildings[j].buildingType = int.Parse( values[i++] );
			buildings[j].buildingID = int.Parse( values[i++] );
			buildings[j].buildingLevel = int.Parse( values[i++] );
			buildings[j].cycleNumber = int.Parse( values[i++] );
			buildings[j].state = int.Parse( values[i++] );
			buildings[j].modified = long.Parse( values[i++] );
			++j;
		}
	
		return buildings;
	}
}
