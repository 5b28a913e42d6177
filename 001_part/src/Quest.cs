/*
 * Serializable quest record with goals, requirements, rewards, collected and ready flags and
 * texts, with binaryVersion starting at 1; experience, currency and premium stay out of
 * serialization.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Quest {
	public int id;
	public List<QuestGoal> goals;
	public List<QuestRequirement> requirements;
	public List<QuestReward> rewards;
	public bool collected;
	public bool ready;
	
	[System.NonSerialized]
	public int experience;
	
	[System.NonSerialized]
	public int currency;
	
	[System.NonSerialized]
	public int premium;
	

	public string questText;
	public string questHeader;

	public int binaryVersion = 1;
}
