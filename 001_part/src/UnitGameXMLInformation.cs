/*
 * Serializable data for a unit type and its stats at each level, with a lookup by level.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class UnitInfoXml
{
	public string	unitType		= null;
	public string	displayName		= null;
	public int		price			= 0;
	public float	weight			= 0.0f;
	
	public List<UnitStatsInfo> levelStats = null;
	
	public UnitInfoXml()
	{
		//Need empty constructor for serialization..
	}
	
	/// <summary>
	/// A linear scan returns the first entry whose level matches; with no match it logs a warning
	/// and returns null, so callers must check the result.
	/// </summary>
	public UnitStatsInfo GetLevelInfo(int level)
	{
		foreach(UnitStatsInfo info in levelStats)
		{
			if(info.level == level)
			{
				return info;
			}
		}
		
		Debug.LogWarning("Unit level not found!");
		return null;
	}
}

[System.Serializable]
public class UnitStatsInfo
{
	public int		level			= 0;
	public float	speed			= 0.0f;
	public int		damage			= 0;
	public int		health			= 0;
	public int		attackSpeed		= 0;
	public float	attackRange		= 0.0f;
	public float	agroRange		= 0.0f;
	public float	collisionRange	= 0.0f;
	public float	blastRange		= 0.0f;
}
