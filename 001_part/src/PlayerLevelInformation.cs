/*
 * Holds one player level's XP threshold and per-building caps; GetAllowedBuildingAmount returns
 * the first cap matching both type and ID, or 0 when the building is not listed.
 */
using System.Collections.Generic;
using UnityEngine;

//Player level information
public class PlayerLevelInformation {
	public int level = 0;
	public int requiredExperience = 0;
	public List<BuildingAmount> allowedBuildingAmounts;
	
	public PlayerLevelInformation() {
	}
	
	public int GetAllowedBuildingAmount(BuildingType buildingType, int buildingID) {
		foreach(BuildingAmount amount in allowedBuildingAmounts) {	
			if(buildingType==amount.buildingType && buildingID == amount.buildingID) {
				return amount.amount;
			}
		}
		return 0;
	}
}
