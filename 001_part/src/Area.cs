/// <summary>
/// Integer x/y pair; Parse reads a flat string array two values at a time, so ["3","5","7"] gives
/// one Area (3,5) and drops "7".
/// </summary>
public class Area
{
	public int x;
	public int y;

	public static Area[] Parse(string[] values)
	{
		Area[] areas = new Area[ values.Length / 2 ];
		
		int i = 0;
		int j = 0;
		
		while ( i < values.Length - 1 )
		{
			areas[j] = new Area();
			areas[j].x = int.Parse( values[i++] );
			areas[j].y = int.Parse( values[i++] );
			++j;
		}
		
		return areas;
	}
}
