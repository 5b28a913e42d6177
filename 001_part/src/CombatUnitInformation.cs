/*
 * A per-unit stat record, loaded from the unitInformation data and looked up by unitID in
 * CombatUnitInformations.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;

public class CombatUnitInformation {
	public int unitID;
	public string displayName;
	public float energyAmount;
	public float agroRange;
	public float attackRange;
	public float collisionRange;

	public int health;
	public float damage;
	public float moveSpeed;
	public float attackSpeed;
	
	public int cost;
}
