/*
 * Drives one level button on the world map. At start it picks the button's texture from the
 * account's progress and adds a diamond marker, three puppy slots and a shadowed level number.
 * When a tap hits its own mesh collider, it opens the combat information window for its level. It
 * reads textures, prefabs, spacing values, the loading screen and darknessRatio from the
 * MapButtonHandler tagged "MapButtons". The tutorial state decides which buttons react, and after
 * the tutorial a button of level 0 or less leads back to the village.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fabric;

public class MapButton : MonoBehaviour {
	MapButtonHandler buttonHandler;
	LoadingScreenScript loadingScreen;
	CombatInformationScreen combatInfoWindow;
	/// <summary>
	/// Level this button stands for; level 0 gets no texture change, marker, puppies or number.
	/// </summary>
	public int level;

	Ray mouseRay;
	float rayDistance;

	MeshCollider colliderMap;

	public bool loadCombatSceneFromXML;
	/// <summary>
	/// Scene name handed to the combat info window just before it is activated.
	/// </summary>
	public string combatSceneToLoadIfNotXML = "NewCombat";

	/// <summary>
	/// Screen point where Fire1 went down; IsTap measures the release against it.
	/// </summary>
	Vector2 pressedMousePosition;
	/// <summary>
	/// Frame of the last accepted tap, -1 before any; IsTap uses it to accept at most one tap per
	/// frame.
	/// </summary>
	int tapFrame = -1;

	float animationTime;

	/// <summary>
	/// Puppy quads spawned by DrawPuppy, three for each unlocked button.
	/// </summary>
	List<GameObject> puppySlots;
		
	//Show puppies in level selection screen?
	PuppyState puppyState;

	//Numbers on level buttons
	GameObject levelNumber;
	GameObject levelNumberShadow;

	void Start () {
		buttonHandler = GameObject.FindGameObjectWithTag("MapButtons").GetComponent<MapButtonHandler>();
		colliderMap = gameObject.GetComponent<MeshCollider>();
		combatInfoWindow = GameObject.FindGameObjectWithTag("CombatInfoWindow").GetComponent<CombatInformationScreen>();
		puppySlots = new List<GameObject>();

		// Levels up to WorldMapPosition count as beaten, and levels above WorldMapPosition+1 count
		// as not reachable yet. Exactly WorldMapPosition+1 keeps the prefab's texture. Example:
		// with WorldMapPosition 3, levels 1 to 3 get orcBeaten, 4 stays as is, and 5 and up get
		// orcNotYet.
		if (level != 0 && level <= Account.WorldMapPosition) {
			renderer.material.mainTexture = buttonHandler.orcBeaten;
		}
		else if(level != 0 && level > Account.WorldMapPosition + 1) {
			renderer.material.mainTexture = buttonHandler.orcNotYet;
		}

		// A diamond appears only on unbeaten levels whose combat pays a premium reward; it is
		// moved diamondOffset along z and turned 180 degrees about y.
		if(level != 0 && CombatConfigurations.GetCombatInfo(level).rewardedPremium != 0 && Account.WorldMapPosition < level) {
			Instantiate(buttonHandler.diamondPlane, new Vector3(transform.position.x, transform.position.y, transform.position.z + buttonHandler.diamondOffset), Quaternion.AngleAxis(180, new Vector3(0, 1, 0)));
		}

		if (level != 0 && level <= Account.WorldMapPosition + 1) {
			InstantiatePuppies();
		}

		//draw the button numbers for levels that are unlocked
		if (level != 0 && level <= Account.WorldMapPosition + 1) {
			// Both numbers are turned 90 degrees about x to lie flat. The black shadow sits 0.2 to
			// the right in x, 0.05 lower in y and 0.2 lower in z than the main number, so it reads
			// as a drop shadow.
			levelNumberShadow = (GameObject)Instantiate(buttonHandler.levelNumberText, new Vector3(transform.position.x + 0.1f, transform.position.y + 0.05f, transform.position.z + 0.7f - 0.1f), Quaternion.identity);
			levelNumberShadow.transform.Rotate(new Vector3(90, 0, 0));
			levelNumberShadow.GetComponent<TextMesh>().text = level.ToString();
			levelNumberShadow.renderer.material.color = Color.black;
			
			levelNumber = (GameObject)Instantiate(buttonHandler.levelNumberText, new Vector3(transform.position.x - 0.1f, transform.position.y + 0.1f, transform.position.z + 0.8f), Quaternion.identity);
			levelNumber.transform.Rotate(new Vector3(90, 0, 0));
			levelNumber.GetComponent<TextMesh>().text = level.ToString();
		}
	}
	
	void OnGUI () {
		if (loadingScreen == null) { //fall back to the handler's loading screen if none is assigned
			loadingScreen = buttonHandler.loadingScreen;
		}
		// The ray is rebuilt on each OnGUI call from the current mouse position and limited to 100
		// units for the collider test.
		mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		rayDistance = 100f;

		// During SELECT_FIRST_COMBAT only level 1 reacts, during SELECT_SECOND_COMBAT only level
		// 2, and after the tutorial any level; in other states taps are ignored.
		if(IsTap ()) {
			if(TutorialAgent.state == TutorialState.SELECT_FIRST_COMBAT && level == 1) { //this line is for the world map to activate only first level button on combat tutorial
				RaycastHit hit;
				// A tap counts only if the info window is closed, the level is at most one past
				// the progress, the ray hits this button's collider and darknessRatio is below 1,
				// so the camera is not over a darkened, locked screen.
				if(!combatInfoWindow.visible && Account.WorldMapPosition+1 >= level && colliderMap.Raycast(mouseRay, out hit, rayDistance) && buttonHandler.darknessRatio < 1f) {
					Debug.Log ("Level " + level + " hit!");
					if(level > 0) {
						if(TutorialAgent.state == TutorialState.SELECT_FIRST_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_FIRST_COMBAT);
						}
						else if(TutorialAgent.state == TutorialState.SELECT_SECOND_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_SECOND_COMBAT);
						}
						// levelToLoad is set before Activate so the window already holds the scene
						// name when it opens.
						combatInfoWindow.levelToLoad = combatSceneToLoadIfNotXML;
						combatInfoWindow.Activate(level);
					}
					else {
						ExitMap();
					}
				}
			}else if(TutorialAgent.state == TutorialState.SELECT_SECOND_COMBAT && level == 2) {
				RaycastHit hit;
				if(!combatInfoWindow.visible && Account.WorldMapPosition+1 >= level && colliderMap.Raycast(mouseRay, out hit, rayDistance) && buttonHandler.darknessRatio < 1f) {
					Debug.Log ("Level " + level + " hit!");
					if(level > 0) {
						if(TutorialAgent.state == TutorialState.SELECT_FIRST_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_FIRST_COMBAT);
						}
						else if(TutorialAgent.state == TutorialState.SELECT_SECOND_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_SECOND_COMBAT);
						}
						combatInfoWindow.levelToLoad = combatSceneToLoadIfNotXML;
						combatInfoWindow.Activate(level);
					}
					else {
						ExitMap();
					}
				}

			}else if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) { //we only want to activate this after tutorial has been finished! if this isn't here then it will activate second button and go to combat 2 when we click first battle.
				RaycastHit hit;
				if(!combatInfoWindow.visible && Account.WorldMapPosition+1 >= level && colliderMap.Raycast(mouseRay, out hit, rayDistance) && buttonHandler.darknessRatio < 1f) {
					Debug.Log ("Level " + level + " hit!");
					if(level > 0) {
						if(TutorialAgent.state == TutorialState.SELECT_FIRST_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_FIRST_COMBAT);
						}
						else if(TutorialAgent.state == TutorialState.SELECT_SECOND_COMBAT) {
							TutorialAgent.SetState(TutorialState.START_COMBAT_FOR_SECOND_COMBAT);
						}
						combatInfoWindow.levelToLoad = combatSceneToLoadIfNotXML;
						combatInfoWindow.Activate(level);
					}
					else {
						// Reached only for a level of 0 or less, which makes such a button the way
						// back to the village.
						ExitMap();
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless the tutorial is finished. It posts the cancel sound event, shows and
	/// draws the loading screen, and ends the analytics session. It then loads NewVillage and draws
	/// the loading screen again; both draws are skipped when no loading screen was found.
	/// </summary>
	void ExitMap() {
		if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
			Debug.Log ("Loading Screen set on: " + GlobalUIManager.loadingScreen.display);
			EventManager.Instance.PostEvent("UiCancelButton");
			if(loadingScreen != null) {
				loadingScreen.display = true;
				loadingScreen.DrawUI();
			}
			FlurryAgent.Instance.logMapExit();
			FlurryAgent.Instance.onEndSession();
			GlobalUIManager.LoadLevel("NewVillage");
			if(loadingScreen != null) {
				loadingScreen.DrawUI();
			}
		}
	}

	//Tap. From http://forum.unity3d.com/threads/swipes-and-taps-the-easy-way.39513/
	bool IsTap()
	{
		// A release is a tap when the press point lies in a 30-pixel square centred on the release
		// point, within 15 pixels on each axis. Example: a press at (100, 200) and release at
		// (110, 190) is a tap; a release at (120, 200) is not.
		int fingerTapRadius = 30;
		if(Input.GetButtonDown("Fire1"))
		{
			pressedMousePosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			fingerTapRadius = 30;
		}
		
		if(Input.GetButtonUp("Fire1"))
		{
			// OnGUI runs several times a frame while the button-up lasts all frame, so a tap
			// counts once, on the first of them.
			if(new Rect(Input.mousePosition.x - fingerTapRadius * 0.5f, Input.mousePosition.y - fingerTapRadius  * 0.5f, fingerTapRadius, fingerTapRadius).Contains(pressedMousePosition) )
			{
				if(tapFrame == Time.frameCount) {
					return false;
				}
				tapFrame = Time.frameCount;
				return true;
			}
			else
			{
				// A release that drifted too far clears the stored press point to (0, 0).
				pressedMousePosition = new Vector2(0, 0);
			}
		}	
		return false;
	}

	/// <summary>
	/// Reads the saved puppy state for this level and lays three slots out at -puppySpacing, 0 and
	/// +puppySpacing in x. Rescued puppies get puppyIcon from the left and the rest get puppySlot;
	/// any state other than these four spawns nothing.
	/// </summary>
	void InstantiatePuppies() {
		puppyState = Account.GetPuppyStats(level);
		if(puppyState == PuppyState.Nothing) {
			DrawPuppy(buttonHandler.puppySlot, -(buttonHandler.puppySpacing));
			DrawPuppy(buttonHandler.puppySlot, 0f);
			DrawPuppy(buttonHandler.puppySlot, buttonHandler.puppySpacing);
		}
		else if (puppyState == PuppyState.FirstPuppy) {
			DrawPuppy(buttonHandler.puppyIcon, -(buttonHandler.puppySpacing));
			DrawPuppy(buttonHandler.puppySlot, 0f);
			DrawPuppy(buttonHandler.puppySlot, buttonHandler.puppySpacing);
		}
		else if (puppyState == PuppyState.TwoSaved) {
			DrawPuppy(buttonHandler.puppyIcon, -(buttonHandler.puppySpacing));
			DrawPuppy(buttonHandler.puppyIcon, 0f);
			DrawPuppy(buttonHandler.puppySlot, buttonHandler.puppySpacing);
		}
		else if (puppyState == PuppyState.AllRescued) {
			DrawPuppy(buttonHandler.puppyIcon, -(buttonHandler.puppySpacing));
			DrawPuppy(buttonHandler.puppyIcon, 0f);
			DrawPuppy(buttonHandler.puppyIcon, buttonHandler.puppySpacing);
		}
	}
	
	/// <summary>
	/// Spawns one puppySlotPrefab, keeps it in puppySlots and sets up the newest entry. It takes
	/// the given texture, is scaled by puppyScale and turned 180 degrees about y, and sits xOffset
	/// to the side, 0.1 up and puppyZOffset back from the button.
	/// </summary>
	void DrawPuppy(Texture2D puppyTexture, float xOffset)
	{
		puppySlots.Add((GameObject)Instantiate(buttonHandler.puppySlotPrefab));
		puppySlots[puppySlots.Count-1].GetComponent<MeshRenderer>().material.mainTexture = puppyTexture;
		puppySlots[puppySlots.Count-1].transform.localScale = Vector3.one*buttonHandler.puppyScale;
		puppySlots[puppySlots.Count-1].transform.Rotate(new Vector3(0, 180, 0));
		puppySlots[puppySlots.Count-1].transform.position = new Vector3(transform.position.x + xOffset, transform.position.y + 0.1f, transform.position.z - buttonHandler.puppyZOffset);
	}
}
