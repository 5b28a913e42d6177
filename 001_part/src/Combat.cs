/// <summary>
/// Parses a combat record: the first three values are the player, enemy and winner account numbers,
/// and every value after them goes to CombatStats.Parse.
/// </summary>
public class   Combat
{
	public int    playerAccount;
	public int    enemyAccount;
	public int    winnerAccount;
	public CombatStats[] combatstats;
	
	public static Combat Parse(string[] values)
	{
		Combat combat = new Combat();
		
		int i = 0;
		combat.playerAccount = int.Parse( values[i++] );
		combat.enemyAccount = int.Parse( values[i++] );
		combat.winnerAccount = int.Parse( values[i++] );
		
		// With exactly three values this copy is empty and combatstats gets zero entries.
		string[] combatStatsStr = new string[ values.Length - i ];
	
		for( int j = i; j < values.Length; ++j )
		{
			combatStatsStr[ j - i ] = values[j];
		}
		
		combat.combatstats = CombatStats.Parse( combatStatsStr );
		
		return combat;
	}
}
