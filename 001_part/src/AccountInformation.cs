using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Saved account state; binaryVersion marks the layout of saved data.
/// </summary>
[Serializable]
public class AccountInformation
{
	public int binaryVersion = 1;
	public string testGroup;
	public List<Resource> resources = new List<Resource>();
	public List<LevelPuppyStat> puppyStats = new List<LevelPuppyStat>();
	public int worldMapPosition;
	public int experience = 1;
	public int level = 1;
	
	public List<SerializeableVector2> lockedAreas = new List<SerializeableVector2>();
	public int congratulatedLevel = 1;
	public bool usingNewExperienceSystem;
	public bool dogSeen;
	public bool turtleSeen;
	public bool bearSeen;
	public bool showChangeLogOne;

	public void CheckExperienceSystem()
	{
		// A zero worldMapPosition means there is nothing to convert, so the account is simply
		// flagged as on the new system.
		if (!usingNewExperienceSystem && worldMapPosition != 0)
		{
            Debug.Log("Using old experience system. Converting to new");

			usingNewExperienceSystem = true;
			showChangeLogOne = true;
			// Each level up to the map position is recorded as fully rescued, three kittens each,
			// and the experience is their total; e.g. position 3 gives experience 9 and stats for
			// levels 1 to 3.
			this.experience = worldMapPosition * 3;
			this.puppyStats = new List<LevelPuppyStat>();
			for (int i = 1; i <= worldMapPosition; i++)
			{
				LevelPuppyStat stat = new LevelPuppyStat();
				stat.level = i;
				stat.state = PuppyState.AllRescued;
				puppyStats.Add(stat);
			}

			// Saved at once so the conversion is stored and runs only once.
			Account.Save();
		}
		else
		{
			usingNewExperienceSystem = true;
            Debug.Log("Using new experience system");
		}
	}
}
