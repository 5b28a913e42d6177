/*
 * Data for one decoration type, loaded by Decorations.LoadData through FetchXML.Fetch and looked
 * up by buildingID.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationInformation
{
	public int buildingID;

	public string displayName;

	public int removeTime;

	public int removeCost;

	public int cost;

	public int rewardedXP;

	public int buildingTime;

	public string buildingInfo;

	public List<Vector2> buildingForm;

	public List<Requirement> requirements;
}
