/*
 * Groups a level number with its reward list and unit return rate.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Collections.Generic;

public class CombatRewards {
	public int level;
	public List<CombatReward> rewards;
	public float unitReturnRate;
}
