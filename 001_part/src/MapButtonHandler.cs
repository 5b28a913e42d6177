/*
 * Runs the world-map camera and its overlay UI. Start puts the camera on the screen holding the
 * next playable level, at six levels per screen, and works out how many screens are open from
 * progress and kittens saved. LateUpdate turns drags into a glide, moves the camera once the
 * finger lifts and snaps it to the next entry of cameraScreens. It also darkens the view as the
 * camera passes the last open screen. OnGUI draws the arrows, the home button and, when the view
 * is fully dark, a panel asking for more kittens; OnGUI and LateUpdate share xGliding, pressed and
 * the screen counters.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Fabric;

public class MapButtonHandler : MonoBehaviour {
	CombatInformationScreen combatInfoWindowScript;
	public LoadingScreenScript loadingScreen;
	public float interpolation = 0.5f;
	public Vector2 lowLimit;
	public Vector2 highLimit;
	bool pressed;
	public float sensitivity = 0.04f;
	public Vector3 targetLocation = new Vector3(0f, 0f, 0f);
	public Vector3 currentMousePosition;
	public Vector3 previousMousePosition;
	public Texture2D dotNotWastedYet;
	public Texture2D orc;
	public Texture2D orcBeaten;
	public Texture2D orcNotYet;
	public float puppyScale = 0.125f;
	public float puppySpacing = 1.5f;
	public float puppyZOffset = 1.5f;
	public float iconPoplingScale = 0.75f;
	public Texture2D puppyIcon;
	public Texture2D puppySlot;
	public GameObject puppySlotPrefab;

	public GameObject diamondPlane;
	/// <summary>
	/// Start takes the transition branch only while WorldMapPosition is at most this value.
	/// </summary>
	public int cameraTransitionateThisManyLevels = 99;

	/// <summary>
	/// Added in x to the next level's button position to get the transition target.
	/// </summary>
	public float transitionDistance = 70.0f;

	public bool cameraDelay = true;
	public float cameraDelayInSeconds = 2.0f;

	public bool cameraTransitionOn = true;
	public float cameraTransitionMaxSpeed = 8.0f;
	public float smoothDampTime = 1.5f;
	Vector3 transitionTarget = new Vector3(0f, 0f, 0f);

	public float diamondOffset = 5.14f;

	/// <summary>
	/// Camera x step per frame while gliding; the sign gives direction, and any nonzero value
	/// blocks new drag input.
	/// </summary>
	float xGliding;
	/// <summary>
	/// Set when the finger lifts after a press; LateUpdate moves the camera only while it is set.
	/// </summary>
	bool gliding;

	public float speed = 2000.0f;
	public float swipeThreshold = 1.5f;
	float isAGlideTimer;
	/// <summary>
	/// Seconds Fire1 has been held; drags held longer than swipeThreshold produce no glide.
	/// </summary>
	float fingerPressed;

	public Texture2D homeButtonTexture;
	Rect homeButtonRectangle;

	public GameObject levelNumberText;
	public GameObject darkeningPlane;
	public GUISkin skin;
	/// <summary>
	/// How far, from 0 to 100, the camera has moved from the last open screen's anchor toward the
	/// next one. MapButton accepts taps only below 1, and OnGUI shows the kittens panel from 99.
	/// </summary>
	public float darknessRatio;

	public Texture2D titleDockTexture;

	public Texture2D arrow;
	Rect leftArrowRectangle;
	Rect rightArrowRectangle;

	/// <summary>
	/// 1-based index into cameraScreens of the screen the camera is on.
	/// </summary>
	int currentCameraScreen = 1;
	public int maxCameraScreens = 9;
	public float cameraPos1 = -40;
	public float cameraPos2 = 47;
	public float cameraPos3 = 103;
	public float cameraPos4 = 170;
	public float cameraPos5 = 247;
	public float cameraPos6 = 228;
	public float cameraPos7 = 300;
	public float cameraPos8 = 400;
	public float cameraPos9 = 500;

	/// <summary>
	/// Camera x anchors filled from cameraPos1 to cameraPos9 in Start, indexed by screen number
	/// minus one.
	/// </summary>
	List<float> cameraScreens = new List<float>();

	/// <summary>
	/// Screens the player may scroll to; one more can be glided into as a darkened preview.
	/// </summary>
	int currentMaxScreens = 2;
	int levelsInOneScreen = 6;

	Vector2 pressedMousePosition = new Vector2(0, 0);
	int tapRadius = 15;

	
	void Awake () {
		
	}

	void Start () {
		bool ai = true;
		// Home button at (10, 22) at the texture's own size, drawn under the scale matrix.
		homeButtonRectangle = new Rect(10, 22, homeButtonTexture.width, homeButtonTexture.height);
		targetLocation = Camera.mainCamera.transform.position;

		combatInfoWindowScript = GameObject.FindGameObjectWithTag("CombatInfoWindow").GetComponent<CombatInformationScreen>();
		loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreenScript>();
		// Comparing the component with true goes through Unity's object-to-bool conversion, so
		// this logs whether the loading screen was found.
		Debug.Log ("Loading screen script exists: " + (loadingScreen == ai));

		// Arrows are laid out in a 1024x768 reference space, 15 pixels from the bottom corners at
		// 80% size. The left arrow has a negative width so its texture is drawn mirrored.
		leftArrowRectangle = new Rect(arrow.width + 15, 768 - arrow.height - 15, -arrow.width * 0.80f, arrow.height * .80f);
		rightArrowRectangle = new Rect(1024 - arrow.width - 15, 768 - arrow.height - 15, arrow.width * 0.80f, arrow.height * .80f);

		// With the transition on, the camera goes transitionDistance to the right of the next
		// level's button, capped at highLimit.x. Otherwise it is centred on that button and
		// cameraTransitionOn becomes false. While the flag stays true, LateUpdate neither reads
		// drags nor moves the camera.
		if(Account.WorldMapPosition <= cameraTransitionateThisManyLevels && cameraTransitionOn) {
			cameraTransitionOn = true;
			foreach(MapButton button in gameObject.GetComponentsInChildren<MapButton>()) {
				if(button.level == Account.WorldMapPosition+1) {
					transitionTarget = button.gameObject.transform.position;
				}
			}
			targetLocation = new Vector3(transitionTarget.x + transitionDistance, Camera.mainCamera.transform.position.y, Camera.mainCamera.transform.position.z);
			if (targetLocation.x > highLimit.x)
				targetLocation.x = highLimit.x;
			Camera.mainCamera.transform.position = targetLocation;
		}
		else {
			cameraTransitionOn = false;
			foreach(MapButton button in gameObject.GetComponentsInChildren<MapButton>()) {
				if(button.level == Account.WorldMapPosition+1) {
					targetLocation = new Vector3(button.gameObject.transform.position.x, Camera.mainCamera.transform.position.y, Camera.mainCamera.transform.position.z);
					Camera.mainCamera.transform.position = targetLocation;
				}
			}
		}

		// The left scroll bound equals the first screen's anchor.
		lowLimit.x = cameraPos1;

		cameraScreens.Add(cameraPos1);
		cameraScreens.Add(cameraPos2);
		cameraScreens.Add(cameraPos3);
		cameraScreens.Add(cameraPos4);
		cameraScreens.Add(cameraPos5);
		cameraScreens.Add(cameraPos6);
		cameraScreens.Add(cameraPos7);
		cameraScreens.Add(cameraPos8);
		cameraScreens.Add(cameraPos9);


		GameObject route = GameObject.FindGameObjectWithTag("Route");
		Debug.Log("route is: " + (route != null));
		Dot[] dots = route.GetComponentsInChildren<Dot>();
		Debug.Log ("Dot numerage: " + dots.Length);

		// Route dots beyond the player's progress get the not-yet texture.
		foreach(Dot dot in dots) {
			if(Account.WorldMapPosition < dot.level) {
				dot.GetComponent<MeshRenderer>().material.mainTexture = dotNotWastedYet;
			}
		}

		FlurryAgent.Instance.resetTimer();

		// Six levels per screen, clamped to 1..maxCameraScreens. Example: WorldMapPosition 13
		// gives 13/6 + 1 = 3.17, truncated to screen 3.
		currentCameraScreen = (int)(Account.WorldMapPosition/6.0f + 1);
		if (currentCameraScreen > maxCameraScreens)
			currentCameraScreen = maxCameraScreens;
		if (currentCameraScreen < 1)
			currentCameraScreen = 1;

		// The next screen opens once enough kittens are saved; the threshold is computed while
		// currentMaxScreens still equals the current screen.
		currentMaxScreens = currentCameraScreen;
		if(Account.GetTotalOfKittensSaved() >= GetKittensRequiredForNextScreen())
			currentMaxScreens++;
		
		if (currentMaxScreens > maxCameraScreens)
			currentMaxScreens = maxCameraScreens;

		// The camera ends Start on the current screen's anchor, with targetLocation set to match.
		float targetX = cameraScreens[currentCameraScreen - 1];

		Vector3 cameraPosition = new Vector3(targetX, Camera.mainCamera.transform.position.y, Camera.mainCamera.transform.position.z); 
				
		Camera.mainCamera.transform.position = cameraPosition;
		targetLocation = cameraPosition;

		// The prefab reference is replaced by the spawned instance, whose guiTexture LateUpdate
		// tints.
		darkeningPlane = 	(GameObject)Instantiate(darkeningPlane);
	}

	void LateUpdate () {
		// Account data is saved on every frame the map runs.
		Account.SaveAll();
		// No darkening once WorldMapPosition reaches 6 * (maxCameraScreens - 1), which is 48 with
		// nine screens.
		if (Account.WorldMapPosition < (6 * (maxCameraScreens-1))) {
		// Past the last open anchor, the ratio is the distance beyond it over the gap to the next
		// anchor, times 100; on the final screen the previous gap is used. Example:
		// currentMaxScreens 2, anchors 47 and 103, camera at 75 gives 28 / 56 * 100 = 50 and alpha
		// 50/255, about 0.2.
		if (Camera.mainCamera.transform.position.x  >= cameraScreens[ currentMaxScreens - 1 ]) {
			float expanse;
			if (currentMaxScreens == maxCameraScreens) {
				expanse = cameraScreens[ currentMaxScreens - 1] - cameraScreens[ currentMaxScreens - 2];
			}
			else {
				expanse = cameraScreens[ currentMaxScreens] - cameraScreens[ currentMaxScreens - 1];
			}

			float current = Camera.mainCamera.transform.position.x - cameraScreens[ currentMaxScreens - 1];

			darknessRatio = ( current / expanse) * 100;

			darkeningPlane.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, darknessRatio / 255.0f);
		}
		else {
			darkeningPlane.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		}
		}
		else {
			darkeningPlane.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		}
		// Escape after the tutorial first closes an open combat info window; only when the window
		// is already closed does it leave for the village.
		if(Input.GetKeyDown (KeyCode.Escape) && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
			if(combatInfoWindowScript.visible) {
				combatInfoWindowScript.visible = false;
			}
			else {
			loadingScreen.display = true;
			FlurryAgent.Instance.logMapExit();
			FlurryAgent.Instance.onEndSession();
			GlobalUIManager.LoadLevel("NewVillage");
			}
		}
	
		if(Input.GetButton("Fire1")) {
			fingerPressed += Time.deltaTime;
		}
		else {
			fingerPressed = 0f;
		}

		// Drags are read only while no glide runs; the first held frame just records the mouse
		// position.
		if(Input.GetButton ("Fire1") && !cameraTransitionOn && xGliding == 0) {
			if(pressed == false) {
				previousMousePosition = Input.mousePosition;
				currentMousePosition = Input.mousePosition;
				gliding = false;
				xGliding = 0;
			}
			else {
				previousMousePosition = currentMousePosition;
				currentMousePosition = Input.mousePosition;
				if(fingerPressed < swipeThreshold) {
	                // The mouse delta is taken as a share of screen width, scaled by frame time
	                // and speed; dragging left gives a positive value. Example: 20 px on a
	                // 1024-wide screen at 0.016 s and speed 2000 gives about 0.63, which is then
	                // raised to 3.
	                xGliding += (previousMousePosition.x - currentMousePosition.x) / Screen.width * Time.deltaTime * speed;
		            // The dead zone is judged before the value is raised to at least 3, so small
		            // drags still end as 0.
		            bool inDeadZone = false;
		            if (xGliding < 0.25f && xGliding > -0.25f) {
		                inDeadZone = true;
		            }

		            if(xGliding > 0 && xGliding < 3) {
		                xGliding = 3;
		            }
		            else if(xGliding < 0 && xGliding > -3) {
		                xGliding = -3;
		            }

					if(inDeadZone) {
						xGliding = 0f;
		            }
		            else if(xGliding > 0 && currentCameraScreen > currentMaxScreens) {
		                xGliding = 0;
		                pressed = false;
		                currentCameraScreen = currentMaxScreens + 1;
		            }

				}
				else {
					xGliding = 0f;
				}

			}

			pressed = true;
			targetLocation.x += (previousMousePosition.x - currentMousePosition.x) * sensitivity;
			isAGlideTimer += Time.deltaTime;

		}
		else {
			// Letting go after a press starts the glide.
			if(pressed)
				gliding = true;
			pressed = false;
		}

		if(!cameraTransitionOn && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

            // No rightward glide beyond one screen past the open ones.
            if(xGliding > 0 && currentCameraScreen >= currentMaxScreens + 1) {
                xGliding = 0;
            }

			Vector3 cameraPosition = Camera.mainCamera.transform.position;

			cameraPosition.x += xGliding;

			// The position is clamped first and then snapped: a glide that passes the next anchor
			// stops exactly on it and the index follows. Example: on screen 2 at x 47 gliding +3,
			// the first frame past 103 sets x to 103 and screen 3.
			cameraPosition.x = Mathf.Clamp(cameraPosition.x, lowLimit.x, highLimit.x);

			if (xGliding > 0 && currentCameraScreen < maxCameraScreens && cameraScreens[ currentCameraScreen ] < cameraPosition.x) {
				xGliding = 0;
				cameraPosition.x = cameraScreens[ currentCameraScreen ];
				currentCameraScreen++;
			}
			else if (xGliding < 0 && currentCameraScreen > 1 && cameraScreens[ currentCameraScreen - 2] > cameraPosition.x) {
				xGliding = 0;
				cameraPosition.x = cameraScreens[ currentCameraScreen - 2];
				currentCameraScreen--;
			}

			// Reaching either scroll bound resets the index to the first or last screen and ends
			// the glide.
			if(cameraPosition.x == lowLimit.x) {
				currentCameraScreen = 1;
				xGliding = 0;
			}

			if(cameraPosition.x == highLimit.x) {
				currentCameraScreen = maxCameraScreens;
				xGliding = 0;
			}

			// The new position is applied only while gliding, that is after the finger has lifted.
			if(gliding) {	
				Camera.mainCamera.transform.position = cameraPosition;
			}
		}
	}

	/// <summary>
	/// Draws a centred 500x350 panel in the 1024x768 top-anchored GUI space with a titled header
	/// and three puppy icons at 65% size, spaced 1.5 icon widths apart. Below them it shows how
	/// many kittens are still needed, and it resets GUI.matrix at the end.
	/// </summary>
	void DrawSaveMoreKittens() {

		GUI.matrix = GUIScaleHelper.GetTopMatrix();

		int boxWidth = 500;
		int boxHeight = 350;

		int left = (int)((1024 - boxWidth) * 0.5f);
		int upper = (int)((768 - boxHeight) * 0.5f);   

		GUI.Box(new Rect(left, upper, boxWidth, boxHeight), string.Empty);

		float scaleFactor = 0.65f;

		Rect headerRectangle = new Rect( (1024 - titleDockTexture.width) * 0.5f, upper - (titleDockTexture.height * 0.5f), titleDockTexture.width, titleDockTexture.height);


		GUI.DrawTexture(headerRectangle, titleDockTexture);
		UtilityUI.DropShadowLabel(headerRectangle, "Kittens Saved", Color.black, "BuyMenuContentHeader");

		GUI.Box(new Rect(left + boxWidth * 0.1f, upper + boxHeight * 0.15f, boxWidth* 0.8f, boxHeight * 0.35f ), string.Empty, "BuyMenuContentBox");

		GUI.DrawTexture(new Rect( (1024 - (puppyIcon.width * scaleFactor))*0.5f, (768 - (puppyIcon.height * scaleFactor))*0.5f - 64f, puppyIcon.width * scaleFactor, puppyIcon.height * scaleFactor), puppyIcon);
		GUI.DrawTexture(new Rect( (1024 - (puppyIcon.width * scaleFactor))*0.5f - (puppyIcon.width * scaleFactor * 1.5f), (768 - (puppyIcon.height * scaleFactor))*0.5f - 64f, puppyIcon.width * scaleFactor, puppyIcon.height * scaleFactor), puppyIcon);
		GUI.DrawTexture(new Rect( (1024 - (puppyIcon.width * scaleFactor))*0.5f + (puppyIcon.width * scaleFactor * 1.5f), (768 - (puppyIcon.height * scaleFactor))*0.5f - 64f, puppyIcon.width * scaleFactor, puppyIcon.height * scaleFactor), puppyIcon);

		// Example: 50 required and 44 saved shows 6; the #4 and #! markers in the text are read by
		// DropShadowLabelColored.
		if(Account.GetTotalOfKittensSaved() <= GetKittensRequiredForNextScreen() ) {
			int kittens = GetKittensRequiredForNextScreen() - Account.GetTotalOfKittensSaved();
			UtilityUI.DropShadowLabelColored (new Rect (left - 6, upper + 48, boxWidth, boxHeight), "Save #4" + kittens.ToString() + "#! more #4kittens#! to\n unlock this area", Color.black, "SaveMoreKittens");
		}

		GUI.matrix = Matrix4x4.identity;
	}

	void OnGUI() {

		if (skin) {
			GUI.skin = skin;
		}
		GUI.matrix = GUIScaleHelper.GetBottomMatrix();
		if(currentCameraScreen > 1) {

			// The hit area flips the mirrored arrow's negative width back to positive over the
			// same area, starting at arrow.width + 15 - 0.8 * arrow.width.
			if( GUI.Button(new Rect(leftArrowRectangle.x + (leftArrowRectangle.width * 1.0f), leftArrowRectangle.y, -leftArrowRectangle.width, leftArrowRectangle.height), string.Empty, GUIStyle.none) ) {
				// An arrow press fakes a finished press. The next LateUpdate sees pressed with no
				// button held and sets gliding, so the camera glides one screen that way.
				xGliding = -3.0f;
				pressed = true;
				fingerPressed = 2f;
			}
			GUI.DrawTexture(leftArrowRectangle, arrow);
		}

		// The right arrow shows while the camera is at most one screen past the open ones and not
		// on the final anchor.
		if(currentCameraScreen < currentMaxScreens + 1) {
			if(Camera.mainCamera.transform.position.x != cameraScreens[cameraScreens.Count-1]) {
			if( GUI.Button(rightArrowRectangle, string.Empty, GUIStyle.none) ) {
				xGliding = 3.0f;
				pressed = true;
				fingerPressed = 2f;
			}
			GUI.DrawTexture(rightArrowRectangle, arrow);
			}
		}
		GUI.matrix = Matrix4x4.identity;

		// The kittens panel appears once the view is almost fully darkened.
		if(darknessRatio >= 99) {
			DrawSaveMoreKittens();
		}

		if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

		GUI.matrix = GUIScaleHelper.GetScaleMatrix();
		// Leaves for the village the way MapButton.ExitMap does, with the cancel sound, the
		// loading screen drawn before and after LoadLevel, and the analytics session ended.
		if(GUI.Button(homeButtonRectangle, homeButtonTexture, GUIStyle.none)) {
			Debug.Log ("Loading Screen set on: " + GlobalUIManager.loadingScreen.display);
			EventManager.Instance.PostEvent("UiCancelButton");
			loadingScreen.display = true;
			loadingScreen.DrawUI();
			FlurryAgent.Instance.logMapExit();
			FlurryAgent.Instance.onEndSession();
			GlobalUIManager.LoadLevel("NewVillage");
			loadingScreen.DrawUI();
		}

		GUI.matrix = Matrix4x4.identity;
		}

	}


	/// <summary>
	/// Eighteen kittens per open screen, minus 4. Example: currentMaxScreens 3 gives 18 * 3 - 4 =
	/// 50.
	/// </summary>
	int GetKittensRequiredForNextScreen() {
		return (3 * levelsInOneScreen) * currentMaxScreens - 4;
	}

	//Tap. From http://forum.unity3d.com/threads/swipes-and-taps-the-easy-way.39513/
	bool IsTap()
	{
	
		// Same test as MapButton.IsTap but with a 150-pixel square, so press and release may
		// differ by up to 75 pixels per axis; each tap is logged.
		if(Input.GetButtonDown("Fire1"))
		{
			pressedMousePosition = new Vector2 (Input.mousePosition.x,Input.mousePosition.y);
			tapRadius = 150;
		}
		
		if(Input.GetButtonUp("Fire1"))
		{
			if(new Rect(Input.mousePosition.x - (tapRadius * 0.5f), Input.mousePosition.y - (tapRadius * 0.5f), tapRadius, tapRadius).Contains(pressedMousePosition) )
			{
				DebugLogger.Log("Is a tap");
				return true;
			}
			else
			{
				pressedMousePosition = new Vector2(0, 0);
			}
		}	
		return false;
	}

}
