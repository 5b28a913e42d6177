/*
 * Serializable quest goal. The quest window displays tracking against amount as progress.
 */
using UnityEngine;


[System.Serializable]
public class QuestGoal 
{
	public QuestComInterface.GameEvent 	gameEvent;
	public int 							id;
	public int 							amount;
	public int 							tracking;
	public bool 						ready;
}
