/// <summary>
/// Resource type id and amount; Parse reads the flat array two values at a time and drops an odd
/// trailing value.
/// </summary>
public class Resourc 
{
	public int typeID;
	public int amount;

	public static Resourc[] Parse(string[] values)
	{
		Resourc[] resources = new Resourc[ values.Length / 2 ];
	
		int i = 0;
		int j = 0;
	
		while ( i < values.Length - 1 )
		{
			resources[j] = new Resourc();
			resources[j].typeID = int.Parse( values[i++] );
			resources[j].amount = int.Parse( values[i++] );
			++j;
		}
		
		return resources;
	}
}
