/// <summary>
/// Integer name/value pairs; Parse reads the flat array two values at a time and drops an odd
/// trailing value.
/// </summary>
public class Parameter
{
	public int name;
	public int value;
	
	public static Parameter[] Parse(string[] values)
	{
		Parameter[] parameters = new Parameter[ values.Length / 2 ];
		
		int i = 0;
		int j = 0;
	
		while ( i < values.Length - 1 )
		{
			parameters[j] = new Parameter();
			parameters[j].name = int.Parse( values[i++] );
			parameters[j].value = int.Parse( values[i++] );
			++j;
		}
	
		return parameters;
	}
}
