/// <summary>
/// One combat statistics row; Parse reads the flat array five values per row, in the order type,
/// typeID, level, account, amount.
/// </summary>
public class CombatStats
{
	public int type;
	public int typeID;
	public int level;
	public int account;
	public int amount;
	
	public static CombatStats[] Parse(string[] values)
	{
		// Sized as Length/5, so input is expected in whole groups of five; an empty array gives an
		// empty result.
		CombatStats[] combatstats = new CombatStats[ values.Length / 5 ];
	
		int i = 0;
		int j = 0;
	
		while ( i < values.Length - 1 )
		{
			combatstats[j] = new CombatStats();
            combatstats[j].type = int.Parse( values[i++] );
			combatstats[j].typeID = int.Parse( values[i++] );
			combatstats[j].level = int.Parse( values[i++] );
			combatstats[j].account = int.Parse( values[i++] );
			combatstats[j].amount = int.Parse( values[i++] );
			++j;
		}
	
		return combatstats;
	}
}
