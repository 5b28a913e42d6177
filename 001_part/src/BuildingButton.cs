/*
 * Serializable data for one entry of a building menu: screen rectangles, display name, ID, type,
 * footprint, resource needs, cost, icon, and built, pressed and locked flags, with locked starting
 * true.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class BuildingButton {
	public Rect rectangle;
	public string displayName;
	public int buildingID;
	public BuildingType type;
	public List<Vector2> buildingForm;
	public List<ResourceReward> resourceRequirements;
	public int cost;
	public Texture2D houseIcon;
	public Rect houseIconRect;
	public Rect textRectangle;
	public Rect costRectangle;
	public Rect woodRequirementRectangle;
	public Rect ironRequirementRectangle;
	public bool built;
	public bool buttonPressed;
	public int leftWall = 10;
	public int rightWall = 490;
	public bool locked = true;
	public Rect drawRectangle = new Rect();

	/// <summary>
	/// Passes the mouse position to the private overload and discards its result.
	/// </summary>
	public void Update(Vector2 realMouse) {
		CheckHouseButtonClick(realMouse);
	}
	public void Draw () {
	}
	
	private bool CheckHouseButtonClick (Vector2 realMousePosition) {
		return true;
	}

	public bool CheckHouseButtonClick (){
		return true;
	}
}
