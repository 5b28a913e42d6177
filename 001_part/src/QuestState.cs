/// <summary>
/// Quest id and state pair, Serializable for Unity; Parse reads the flat array two values at a
/// time, dropping an odd trailing value.
/// </summary>
[System.Serializable]
public class QuestState
{
	public int questid;
	public int state;

	public static QuestState[] Parse(string[] values)
	{
		QuestState[] questState = new QuestState[ values.Length / 2 ];
		
		int i = 0;
		int j = 0;
	
		while ( i < values.Length - 1 )
		{
			questState[j] = new QuestState();
			questState[j].questid = int.Parse( values[i++] );
			questState[j].state = int.Parse( values[i++] );
			++j;
		}
		
		return questState;
	}
}
