/*
 * Popup for one building that shows its type, level and remaining time, a progress bar, a button
 * that finishes the building at once and a close button. Activate stores the building, lays out
 * every rectangle from the texture sizes loaded in Awake and sets the shared
 * GlobalUIManager.infoWindowOn flag, so DrawUI must only follow Activate. A speed-up click asks
 * Buildings.SpeedUp first, and only on success applies the finished state through the private
 * SpeedUp, which ends with Close. The public SpeedUp overload runs similar cleanup for any house
 * without touching the popup.
 */
using System;
using UnityEngine;

public class BuildingInformationWindow : MonoBehaviour {

	public Rect position;
	private Rect background;
	private Rect speedUpButton;
	public Rect closeRectangle;
	
	public int width = 200;
	public int height = 120;
	public int offsetYFromHouse = 40;
	
	/// <summary>
	/// Set by Activate and read by DrawUI, UpdateProgressBar and the private SpeedUp, so none of
	/// them can run before Activate.
	/// </summary>
	private HouseScript houseScriptToDisplay;
	
	public Texture2D windowBase;
	public Texture2D diamond;
	public Texture2D finishButton;
	private Texture2D closeTexture;
	
	public GUISkin guiSkin;
	
	TimeSpan timeLeft;
	string timeLeftString;
	/// <summary>
	/// Gates all drawing in DrawUI; Activate sets it and Close clears it.
	/// </summary>
	private bool display;
	private Vector2 mousePosition;
	private ProgressBar buildingTimeBar = new ProgressBar();
		
	/// <summary>
	/// Activate sizes the window from windowBase and finishButton, so Awake must have run first;
	/// these loads replace any textures assigned in the inspector.
	/// </summary>
	void Awake () {
		diamond = VillageAssetLinker.GetVillageGUITexture ("premiumDiamond");
		finishButton = VillageAssetLinker.GetVillageGUITexture ("speedUpButton"); 
		windowBase = VillageAssetLinker.GetVillageGUITexture ("speedUpMenu");
		closeTexture = VillageAssetLinker.GetVillageGUITexture ("closeButton");
	}

	void UpdateProgressBar () {
		// GUI coordinates start at the top-left while Input.mousePosition starts at the
		// bottom-left, so y is flipped: on a 768-pixel screen a mouse y of 100 becomes 668.
		mousePosition.x = Input.mousePosition.x;
		mousePosition.y = Screen.height - Input.mousePosition.y;

		// Refreshes the value on each pass; this runs between BeginGroup and EndGroup, so the
		// bar's area is relative to the window.
		buildingTimeBar.currentValue = houseScriptToDisplay.GetProgressionPercentage ();
			buildingTimeBar.Draw();
	}
	
	public void Activate (HouseScript house) {
		houseScriptToDisplay = house;
		closeRectangle = new Rect(position.x + position.width - 50, position.y - 50, 50, 50);
		
		// The window is 1.6 times the base texture wide and adds 0.9 of the button height so the
		// button can hang below the base. With a 400x300 base, an 80-pixel-high button and a
		// 1024x768 screen: width 640, height 372, x = 512 - 200 - 128 = 184, y = 384 - 150 - 72 =
		// 162.
		position = new Rect(Screen.width*0.5f - windowBase.width * 0.5f - windowBase.width * 1.6f * 0.2f, 
		                         Screen.height*0.5f - windowBase.height * 0.5f - finishButton.height * 0.9f, windowBase.width * 1.6f, windowBase.height + finishButton.height*0.9f);
		// Group-relative: the base texture sits at the top, centred horizontally, e.g. (640 - 400)
		// / 2 = 120.
		background = new Rect((position.width - windowBase.width)*0.5f,0, windowBase.width, windowBase.height);
		// Provisional; the top clamp below needs only its 75-pixel height.
		closeRectangle =  new Rect(position.x + background.width + background.x - 37.5f, position.y + 37.5f, 75, 75);
		// Clamps the window onto the screen. Left and top are clamped before right and bottom, so
		// a window larger than the screen ends up aligned to the right and bottom edges.
		if(position.x < 0) {
			position.x = 0;
		}
		// Keeps 75 pixels above the window so the close button, which reaches 37.5 pixels above
		// it, stays on screen.
		if(position.y < closeRectangle.height) {
			position.y = closeRectangle.height;
		}
		
		if(position.x + position.width > Screen.width) {
			position.x = Screen.width - position.width;
		}
		if(position.y + position.height > Screen.height) {
			position.y = Screen.height - position.height;
		}
		// In screen coordinates because it is drawn after EndGroup: a 75-pixel square centred on
		// the base texture's top-right corner.
		closeRectangle =  new Rect(position.x + background.width + background.x - 37.5f, position.y - 37.5f, 75, 75);
		// Group-relative and centred horizontally, with its upper half overlapping the bottom of
		// the base texture.
		speedUpButton = new Rect(position.width*0.5f - finishButton.width*0.5f, windowBase.height - finishButton.height / 2, 
		                              finishButton.width, finishButton.height);


		buildingTimeBar.display = true;
		// Fixed offsets from the base texture's corner, in group coordinates.
		buildingTimeBar.area = new Rect (background.x + (45f), background.y + (135f), 235f, 20f);
		buildingTimeBar.SetFillColor (Color.cyan);
		buildingTimeBar.fillColor = Color.cyan; 
		// Progress is read against a scale of 0 to 1.
		buildingTimeBar.maxValue = 1;
		buildingTimeBar.drawBackground = false;
		buildingTimeBar.currentValue = houseScriptToDisplay.GetProgressionPercentage ();
		timeLeft = houseScriptToDisplay.GetBuildingTimeLeft();
		// Buildings with a cycle number above zero show the cycle time from GetTimeLeft instead of
		// the construction time.
		if(Buildings.CycleNumber(houseScriptToDisplay.ID) > 0) {
			timeLeft = houseScriptToDisplay.GetTimeLeft();
		}
		display = true;
		// Shared flag that Close clears again.
		GlobalUIManager.infoWindowOn = true;
	}
	
	public void DrawUI () {
		if (guiSkin)
			GUI.skin = guiSkin;
		
		if(display) {
			// Recomputed on each pass with the same rule as Activate, so the label counts down.
			timeLeft = houseScriptToDisplay.GetBuildingTimeLeft();
			if(Buildings.CycleNumber(houseScriptToDisplay.ID) > 0) {
				timeLeft = houseScriptToDisplay.GetTimeLeft();
			}
			
			timeLeftString = String.Empty;
			// Only non-zero days, hours and minutes are written, and seconds always are: 1 day, 0
			// hours, 5 minutes and 3 seconds gives "1D 5m 3s".
			if(timeLeft.Days != 0) timeLeftString += timeLeft.Days.ToString() + "D ";
			if(timeLeft.Hours != 0) timeLeftString += timeLeft.Hours.ToString ( ) + "H ";
			if(timeLeft.Minutes != 0) timeLeftString += timeLeft.Minutes.ToString ( ) + "m ";
			timeLeftString += timeLeft.Seconds.ToString ( )+ "s";
			
			// Rectangles up to EndGroup are relative to position.
			GUI.BeginGroup(position);
			GUI.DrawTexture(background, windowBase);
			UtilityUI.DropShadowLabel(new Rect(background.x + background.width * 0.5f - 60, 25, 200,40), "" + houseScriptToDisplay.type + " building", Color.black, guiSkin.GetStyle("CycleMenuText"));
			UtilityUI.DropShadowLabel(new Rect(background.x + background.width * 0.5f - 60, 55, 200,40), "Level " + houseScriptToDisplay.level, Color.black, guiSkin.GetStyle("CycleMenuText"));
			UtilityUI.DropShadowLabel(new Rect(220, 95, 100,40), timeLeftString, Color.black, guiSkin.GetStyle("CycleMenuText"));
			
			GUI.skin = guiSkin;
			// The result of Buildings.SpeedUp decides the outcome: true applies the finished state
			// and closes through SpeedUp, and false shows a warning and closes.
			if(GUI.Button(speedUpButton, finishButton, GUIStyle.none)) {
				Fabric.EventManager.Instance.PostEvent("UiOkButton");
				if(Buildings.SpeedUp(houseScriptToDisplay.ID)) {
					Debug.Log("Server agrees");
					SpeedUp();
				}
				else {
					GlobalUIManager.ShowWarning("Not enough diamonds");					
					Close();
				}
			}
			GUI.Label (new Rect(speedUpButton.x + 20, speedUpButton.y + 10, speedUpButton.width, speedUpButton.height),"Finish for 1", ("BigLabel"));
			GUI.DrawTexture(new Rect(speedUpButton.x + speedUpButton.width - 20, speedUpButton.y + 20, diamond.width, diamond.height), diamond);
			
			UpdateProgressBar();
			
			GUI.EndGroup();
			// Outside the group, so closeRectangle is in screen coordinates; the click is ignored
			// until the tutorial is finished.
			if(GUI.Button(closeRectangle, closeTexture, GUIStyle.none)) {
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
					Close ();
				}
			}
			
			// Resets the skin so later GUI code does not inherit it.
			GUI.skin = null;
			
			// The window closes by itself once the building waits for reward collection or reaches
			// state Ready.
			if(houseScriptToDisplay.state == BuildingState.RewardWaiting || houseScriptToDisplay.state == BuildingState.Ready) {
				Close();
			}
		}
	}
	
	/// <summary>
	/// Applies a finished construction locally once Buildings.SpeedUp has returned true. Cleanup,
	/// unit grants, analytics and tutorial steps run only if the state is still InConstruction. The
	/// action bar update, the sound and Close run in every case.
	/// </summary>
	void SpeedUp() {
		houseScriptToDisplay.inConstruction = false;
		if(houseScriptToDisplay.state == BuildingState.InConstruction) {
			// A first-level unit building grants its unit type for this house, up to the level-1
			// maximum.
			if(houseScriptToDisplay.level == 1 && houseScriptToDisplay.type == BuildingType.Unit && houseScriptToDisplay.state == BuildingState.InConstruction) {
				PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation((int)houseScriptToDisplay.buildingID).unitID, (int)houseScriptToDisplay.ID, (UnitBuildings.GetStatistics(houseScriptToDisplay.buildingID, 1)).maxUnits);
			}
			Debug.Log ("houseLevel upgraded " + houseScriptToDisplay.level);
			// Level 1 is logged as a construction and higher levels as an upgrade.
			if(houseScriptToDisplay.level == 1) {
				FlurryAgent.Instance.logSpeedup(1, "constructed " + houseScriptToDisplay.buildingID);
			}
			else {
				FlurryAgent.Instance.logSpeedup(1, "upgraded " + houseScriptToDisplay.buildingID);
			}
			houseScriptToDisplay.state = BuildingState.Ready;
			GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>().houseInconstruction = false;
			// Stores state 0 for this building ID, alongside the Ready state set just above.
			Buildings.ChangeBuildingState(houseScriptToDisplay.ID, 0);
			GameObject[] toDestroy;
			// Removes every object tagged ConstructionSite, plus the first build particle and
			// damage particle found, whichever building they belong to.
			toDestroy = GameObject.FindGameObjectsWithTag("ConstructionSite");
			for(int i = 0; i < toDestroy.Length; i++)
				Destroy(toDestroy[i]);
			
			Destroy(GameObject.FindGameObjectWithTag("buildParticle"));
			Destroy(GameObject.FindGameObjectWithTag("damageParticle"));
			// Spawns the ready effect at the building's centre.
			GameObject particule = VillageAssetLinker.GetVillageParticle ("buildingReady");
			GameObject partInstance = (GameObject)Instantiate(particule);
			partInstance.transform.position = houseScriptToDisplay.worldCenterPos;
			if(houseScriptToDisplay.type == BuildingType.Resource) {
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.RESOURCEBUILDING_READY,(int)houseScriptToDisplay.buildingID,1);
			}
			else if(houseScriptToDisplay.type == BuildingType.Unit) {
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY,(int)houseScriptToDisplay.buildingID,1);
			}
			// Each tutorial finish step advances only when the matching building type and ID
			// completes; for example, FINISH_FARM needs the Resource building with ID 1. The
			// action bar is then reset to Neutral.
			if(TutorialAgent.state == TutorialState.FINISH_FARM) {
				if(houseScriptToDisplay.type == BuildingType.Resource) {
					if (houseScriptToDisplay.buildingID == 1) {
						TutorialAgent.SetState(TutorialState.BUILD_CATBASKET_POPUP);
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
				}
			}
			else if(TutorialAgent.state == TutorialState.FINISH_CATBASKET) {
				if(houseScriptToDisplay.type == BuildingType.Unit) {
					if (houseScriptToDisplay.buildingID == 1) {
						TutorialAgent.SetState(TutorialState.START_COMBAT_POPUP);
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
				}
			}
			else if(TutorialAgent.state == TutorialState.FINISH_DOGHOUSE) {
				if(houseScriptToDisplay.type == BuildingType.Unit) {
					if (houseScriptToDisplay.buildingID == 2) {
						TutorialAgent.SetState(TutorialState.TRAIN_MORE_CATS_POPUP);
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
				}
			}
			else if(TutorialAgent.state == TutorialState.FINISH_TRAINING) {
				if(houseScriptToDisplay.type == BuildingType.Unit) {
					if (houseScriptToDisplay.buildingID == 1) {	
						TutorialAgent.SetState(TutorialState.TRAIN_COMPLETE_POPUP);
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
				}
			}
			// Sets the building's height to 0 while keeping x and z.
			houseScriptToDisplay.gameObject.transform.position = new Vector3(
				houseScriptToDisplay.gameObject.transform.position.x, 
				0,
				houseScriptToDisplay.gameObject.transform.position.z);
		}
		// After the tutorial the action bar switches to the panel for this building's type, and
		// Unit buildings also pass their unit ID.
		if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
			if(houseScriptToDisplay.type == BuildingType.Unit) {
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit, UnitBuildings.GetBuildingInformation((int)houseScriptToDisplay.buildingID).unitID, houseScriptToDisplay);
			}
			else if(houseScriptToDisplay.type == BuildingType.Resource) {
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource, 0, houseScriptToDisplay);
			}
			else if(houseScriptToDisplay.type == BuildingType.Decoration) {
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Decoration, 0, houseScriptToDisplay);
			}
		}
		Fabric.EventManager.Instance.PostEvent("BuildBigBuildingBuilt", null);
		Close();
	}
	/// <summary>
	/// Same ready-state cleanup for any house, without unit grants, analytics, tutorial steps or
	/// action bar changes, and it leaves the popup open.
	/// </summary>
	public void SpeedUp(HouseScript house) {
		house.inConstruction = false;
		{
			house.state = BuildingState.Ready;
			GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>().houseInconstruction = false;
			Buildings.ChangeBuildingState(house.ID, 0);
			GameObject[] toDestroy;
			toDestroy = GameObject.FindGameObjectsWithTag("ConstructionSite");
			for(int i = 0; i < toDestroy.Length; i++)
				Destroy(toDestroy[i]);
			
			Destroy(GameObject.FindGameObjectWithTag("buildParticle"));
			Destroy(GameObject.FindGameObjectWithTag("damageParticle"));
			GameObject particule = VillageAssetLinker.GetVillageParticle ("buildingReady") ;
			GameObject partInstance = (GameObject)Instantiate(particule);
			partInstance.transform.position = house.worldCenterPos;
			house.gameObject.transform.position = new Vector3(
				house.gameObject.transform.position.x, 
				0,
				house.gameObject.transform.position.z);
			if(house.type == BuildingType.Resource) {
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.RESOURCEBUILDING_READY,(int)house.buildingID,1);
			}
			else if(house.type == BuildingType.Unit) {
				QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY,(int)house.buildingID,1);
			}
		}
		Fabric.EventManager.Instance.PostEvent("BuildBigBuildingBuilt", null);
	}
	
	/// <summary>
	/// Hides the popup; the stored building stays until the next Activate.
	/// </summary>
	public void Close () {
		display = false;
		GlobalUIManager.infoWindowOn = false;
	}
}
