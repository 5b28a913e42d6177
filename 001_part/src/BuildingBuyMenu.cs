/*
 * Runs an in-game buy menu with Unity's immediate-mode GUI. The menu shows a three-category type
 * list, a horizontally scrolling row of buyable cards, an animated detail popup with a build
 * button, and a read-only info popup. Start picks the asset set nearest the screen's aspect ratio
 * and precomputes layout rects in that set's asset-space coordinates; OnGUI scales every rect by
 * deviceScaleRatio through GUI.matrix. Update moves the scroll position and the popup card each
 * frame, while OnGUI draws the current menuState and handles its clicks. Both methods read and
 * write menuState. buildingButtonList is the shared model: it is filled when a category or balance
 * icon is clicked, then indexed by buildingToView. Buying a building hands it to the village UI
 * for placement, and buying a currency pack starts an in-app purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric;

public class BuildingBuyMenu : MonoBehaviour
{
	/// <summary>
	/// Ends up holding the aspect ratio truncated to two decimals, not the raw width/height value;
	/// Start overwrites the raw value it first stores here.
	/// </summary>
	public float deviceAspectRatio;
	/// <summary>
	/// Screen width divided by the chosen asset set's width; for example, a 1024-pixel-wide screen
	/// with 2048-wide assets gives 0.5. OnGUI and both arrow-position methods use it as a uniform
	/// x/y scale.
	/// </summary>
	public float deviceScaleRatio;
	/// <summary>
	/// In the card row, x is the horizontal offset of the cards inside centerGroupRect. In the
	/// popups, y offsets the content inside the popup's inner group. Both are reset to zero
	/// whenever the menu is Closed.
	/// </summary>
	public Vector2 contentLocation;
	/// <summary>
	/// Content x recorded when Fire1 is pressed, or set to the centered x for short lists; OnGUI
	/// compares it with the current x to tell a tap from a drag.
	/// </summary>
	public float xStart;
	
	/// <summary>
	/// Vertical cursor for laying out popup content. BuildingInfo and Info reset it to 30 each
	/// OnGUI pass, and each drawn block advances it.
	/// </summary>
	private float contentDrawY;
	private string buildTimeString = string.Empty;
	
	public GUISkin skin;
	/// <summary>
	/// Current screen of the menu; Update and OnGUI both branch on it and change it.
	/// </summary>
	public MenuState menuState;
	/// <summary>
	/// Category whose cards are listed; Ability marks the list as currency packs built by
	/// GenerateCurrencyList rather than buildings.
	/// </summary>
	public BuildingType viewedBuildingType;
	
	/// <summary>
	/// Cards for the current list. A card's index gives both its draw position and the value stored
	/// in buildingToView.
	/// </summary>
	public List<BuildingBuyMenuButton> buildingButtonList;
	
	// This menu contents
	public List<BuildingBuyMenuAssetSet> assetSets;
	
	/// <summary>
	/// Card position when it was clicked and the popup position it animates to; UnloadInfo animates
	/// back to startPosition.
	/// </summary>
	public Vector2 startPosition;
	public Vector2 endPosition;
	/// <summary>
	/// Live position of the card being shown in the popup, in full asset-screen coordinates, not
	/// relative to centerGroupRect.
	/// </summary>
	public Vector2 buildingInfoCurPosition;
	/// <summary>
	/// Index into buildingButtonList of the card opened in the popup; it is only valid while the
	/// list is unchanged.
	/// </summary>
	public int buildingToView;
	
	/// <summary>
	/// Height of the popup content laid out in the last pass; maxScroll is derived from it as 335
	/// minus this height.
	/// </summary>
	public float viewedContentHeight;
	/// <summary>
	/// Has two meanings depending on state. In BuildingList it is the negative horizontal overflow
	/// of the card row. In the popups it is 335 minus the content height, clamped to zero or below.
	/// </summary>
	public float maxScroll;
	
	public uint buildingLevel;
	/// <summary>
	/// The Info state reads buildingID, cast to int, to look up texts and stats, and buildingName
	/// to find the icon. Nothing in this class assigns them, so they must be set before menuState
	/// becomes Info.
	/// </summary>
	public uint buildingID;
	public string buildingName;
	public ulong bID;
	public int unitID;
	//To building house.
	public HouseScript selectedHouseScript;
	
	/// <summary>
	/// Scratch field reused by every icon draw in the current pass.
	/// </summary>
	private Texture2D buildingIcon;
	/// <summary>
	/// Count of this building already owned, copied from the clicked card. The BuildingInfo build
	/// button compares it with the allowed amount for the player level.
	/// </summary>
	public int buildingAmountByType;
	/// <summary>
	/// Level check copied from the clicked card; it is one of the conditions for an enabled build
	/// button.
	/// </summary>
	public bool levelRequirementFilled;
	/// <summary>
	/// Reset at the top of OnGUI and before each card. The status checks clear it before DrawTime
	/// reads it, so the build time only appears where no denial label occupies the same spot.
	/// </summary>
	public bool buildingBuildable = true;
	
	/// <summary>
	/// Scratch values DrawTime uses to turn a card's build seconds into a TimeSpan.
	/// </summary>
	private System.DateTime current;
	private System.DateTime ready;
	private System.TimeSpan buildTime;
	
	/// <summary>
	/// Layout rects in asset-space units, computed once in Start; GUI.matrix scales them to the
	/// real screen.
	/// </summary>
	private Rect fullScreenRect;
	private Rect upperDockRect;
	private Rect lowerDockRect;
	private Rect backButtonRect;
	private Rect homeButtonRect;
	private Rect centerGroupRect;
	private Rect currencyRect;
	private Rect premiumRect;
	private Rect menuNameRect;
	
	/// <summary>
	/// Left x of the detail card, chosen so the card plus the 591-wide popup box beside it are
	/// centered horizontally.
	/// </summary>
	private float popupLeftPosition;
	// This device contents
	private BuildingBuyMenuAssetSet assets;
	// Type of currency that "assets" contains
	private ResourceReward.ResourceType currencyTypeToBuy;
	
	/// <summary>
	/// SmoothDamp velocity state: yVelocity smooths contentLocation.x toward -target, and xVelocity
	/// smooths the spring-back of target itself.
	/// </summary>
	private float yVelocity = 0.0f;
	private float xVelocity = 0.0f;
	private float smoothTime = 0.1f;
	
	/// <summary>
	/// Drag scroll target in asset units; content x follows its negation, so a larger target moves
	/// cards left.
	/// </summary>
	public float target = 0.0f;
	/// <summary>
	/// Pointer x from the previous frame while Fire1 is held, used to compute per-frame drag
	/// deltas.
	/// </summary>
	private float lastMousePosition = 0.0f;
	
	/// <summary>
	/// Returns the asset set whose aspect ratio exactly equals the given value, or else the one
	/// nearest to it. Callers must pass the two-decimal truncated ratio computed in Start.
	/// </summary>
	private BuildingBuyMenuAssetSet GetAssetSet(float aspectRatio)
	{
		BuildingBuyMenuAssetSet nearest = null;
		// The first exact match returns at once. Otherwise only a strictly closer set replaces
		// nearest, so on a tie the earlier set wins. Example: sets 1.33, 1.5 and 1.77 with input
		// 1.6 give distances 0.27, 0.1 and 0.17, so 1.5 is chosen.
		foreach (BuildingBuyMenuAssetSet assets in assetSets)
		{
			if (assets.aspectRation == aspectRatio)
			{
				return assets;
			}
			if (nearest == null || Mathf.Abs(assets.aspectRation - aspectRatio) < Mathf.Abs(nearest.aspectRation - aspectRatio))
			{
				nearest = assets;
			}
		}
		// With an empty assetSets list this returns null, and Start dereferences the result
		// straight away.
		return nearest;
	}
	
	/// <summary>
	/// Scans every object tagged VillageBuilding on each call and returns true at the first
	/// HouseScript in the Removing state; tagged objects without a HouseScript are skipped. OnGUI
	/// calls it several times per pass while the detail popup is open.
	/// </summary>
	public bool RemovingInProgress()
	{
		foreach (GameObject building in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			HouseScript houseScript = building.GetComponent<HouseScript>();
			if (houseScript != null)
			{
				if (houseScript.state == BuildingState.Removing)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Same scan as the overload above, but it also reports the display name of the first building
	/// being removed for the denial message. When nothing is being removed it returns false with
	/// the placeholder name "Building".
	/// </summary>
	public bool RemovingInProgress(out string beingRemoved)
	{
		foreach (GameObject building in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			HouseScript houseScript = building.GetComponent<HouseScript>();
			if (houseScript != null)
			{
				if (houseScript.state == BuildingState.Removing)
				{
					beingRemoved = houseScript.DisplayName;
					return true;
				}
			}
		}
		beingRemoved = "Building";
		return false;
	}
	
	void Start()
	{
		// Calculate device aspect ratio (they're measured as "x-Widths to 1-Height")
		deviceAspectRatio = Screen.width / (float)(Screen.height);
		// Logs the raw, untruncated ratio for diagnostics only.
		Debug.Log("Device resolution: " + Screen.width + " x " + Screen.height + " - Aspect Ratio: " + 
			Screen.width / (float)(Screen.height));
		
		float deviceRatio = Screen.width / (float)(Screen.height);
		// Truncate the aspect ratio to two decimals so the float equality in GetAssetSet can match
		// the stored values. For example, 1920/1080 = 1.7777 becomes 177 and then 1.77. A
		// resolution whose truncated ratio has no asset set gets the set nearest to it.
		int deviceRatioInt = ((int)(deviceRatio * 100));
		float deviceRatioFinal = deviceRatioInt / 100.0f;
		
		deviceAspectRatio = deviceRatioFinal;
		
		// Calculate current ratio for scaling the asset (it's relative to the width)
		deviceScaleRatio = (Screen.width / GetAssetSet(deviceAspectRatio).assetScreenWidth);
		
		// Generate list of buildable buildings
		buildingButtonList = new List<BuildingBuyMenuButton>();
		
		// Assign asset set to work with for this device
		assets = GetAssetSet(deviceAspectRatio);
		
		// Calculate the popup position
		popupLeftPosition = (assets.assetScreenWidth - ((assets.buildingWindowTexture.width - 10) + 591)) / 2;
		
		fullScreenRect = new Rect(0, 0, assets.assetScreenWidth, assets.assetScreenHeight);
		
		// Dock texture drawn at twice its size, positioned so its bottom edge meets the top of the
		// center area. Example: screen height 1536 and center 1000 leave a 268 margin; a 100-high
		// dock gives y = -200 + 268 = 68, ending at 268.
		upperDockRect = new Rect(0, -(assets.dockTexture.height * 2) + ((assets.assetScreenHeight - assets.centerAreaHeight) / 2), 
			(assets.dockTexture.width * 2), (assets.dockTexture.height * 2));
		
		// The lower dock starts exactly at the bottom of the center area; with the numbers above
		// that is 1536 - 268 = 1268.
		lowerDockRect = new Rect(0, assets.assetScreenHeight - ((assets.assetScreenHeight - assets.centerAreaHeight) / 2), 
			(assets.dockTexture.width * 2), (assets.dockTexture.height * 2));
		
		// The back button sits 40 units in from the left and 5 units above the center area's top.
		// The home button mirrors it 40 units in from the right, but its height and width come
		// from the back button texture.
		backButtonRect = new Rect(40, ((assets.assetScreenHeight - assets.centerAreaHeight) / 2) - assets.backButtonTexture.height - 5, 
			assets.backButtonTexture.width, assets.backButtonTexture.height);
		homeButtonRect = new Rect(assets.assetScreenWidth - assets.homeButtonTexture.width - 40, 
			((assets.assetScreenHeight - assets.centerAreaHeight) / 2) - assets.backButtonTexture.height - 5, 
			assets.backButtonTexture.width, assets.backButtonTexture.height);
		
		// Clipping group for the card row; card rects inside it are relative to its top-left
		// corner.
		centerGroupRect = new Rect(0, (assets.assetScreenHeight - assets.centerAreaHeight) / 2, 
			assets.assetScreenWidth, assets.centerAreaHeight);
		
		// Balance displays sit 5 units below the center area; the diamond balance starts 80 units
		// to the right of the coin icon.
		currencyRect = new Rect(40, assets.assetScreenHeight - ((assets.assetScreenHeight - assets.centerAreaHeight) / 2) + 5, 
			assets.coinResourceTexture.width, assets.coinResourceTexture.height);
		
		premiumRect = new Rect(40 + assets.coinResourceTexture.width+80, 
			assets.assetScreenHeight - ((assets.assetScreenHeight - assets.centerAreaHeight) / 2) + 5, 
			assets.diamondResourceTexture.width, assets.diamondResourceTexture.height);
		
		// Title plate centered horizontally, 5 units above the center area, in the same band as
		// the back and home buttons.
		menuNameRect = new Rect((assets.assetScreenWidth - assets.titleTexture.width) / 2, 
			((assets.assetScreenHeight - assets.centerAreaHeight) / 2) - assets.titleTexture.height - 5, 
			assets.titleTexture.width, 
			assets.titleTexture.height);
	}
	
	/// <summary>
	/// Drag-to-scroll for the card row; Update calls it only in BuildingList with more than three
	/// cards after the tutorial. Pressing Fire1 records the pointer x and xStart. While it is held,
	/// pointer movement is subtracted from target, so dragging left moves the cards left. Content x
	/// then eases toward -target over about 0.1 s. Finally target springs back into the range 0 to
	/// -maxScroll at twice that speed.
	/// </summary>
	private void ChangeContentLocation()
	{
		if(Input.GetButtonDown("Fire1"))
		{
			lastMousePosition = Input.mousePosition.x;
			
			xStart = contentLocation.x;
		}
		
		if(Input.GetButton("Fire1"))
		{
			// The delta is in screen pixels, while contentLocation is in asset units before the
			// GUI scale is applied.
			float delta = Input.mousePosition.x - lastMousePosition;
			lastMousePosition = Input.mousePosition.x;
			target -= delta;   
		}
		
		contentLocation.x = Mathf.SmoothDamp(contentLocation.x, -target, ref yVelocity, smoothTime);

		
		// Overscrolled past the first card: pull target back toward 0.
		if(target < 0)
		{
			target = Mathf.SmoothDamp(target, 0, ref xVelocity, smoothTime*0.5f);
		}

		// maxScroll is negative here, so -maxScroll is the largest allowed target. Example: with 6
		// cards of width 300 on a 2048 screen, -maxScroll is 32.
		if(target > -maxScroll)
		{
			target = Mathf.SmoothDamp(target, -maxScroll, ref xVelocity, smoothTime*0.5f);
		}
	}
	
	void Update()
	{
		//Hide questsystem when buy windows opens
		if(menuState != MenuState.Closed)
		{
			// A QuestSystem-tagged object with a QuestSystem component must exist, or this
			// per-frame lookup throws.
			GameObject questSystemObject = GameObject.FindGameObjectWithTag ("QuestSystem");
			QuestSystem questSystem = questSystemObject.GetComponent<QuestSystem>();
			questSystem.hideQuestSystem = true;
		}
		else
		{
			GameObject questSystemObject = GameObject.FindGameObjectWithTag ("QuestSystem");
			QuestSystem questSystem = questSystemObject.GetComponent<QuestSystem>();
			questSystem.hideQuestSystem = false;
		}
		switch (menuState)
		{
			case MenuState.Closed:
				// Keeps the row at zero while closed, so reopening does not inherit an old scroll
				// offset.
				contentLocation = Vector2.zero;
				break;
			case MenuState.TypeList:
				// Centers three cards using 32-unit gaps, minus 20 to cancel the +20 that OnGUI
				// adds to each card. Example: screen 2048 and card 300 give (2048 - 996) / 2 - 20
				// = 506.
				contentLocation.x = ((assets.assetScreenWidth - ((3 * assets.buildingWindowTexture.width) + (3 * 32))) / 2) - 20;
				// While any menu state is open, the village camera is frozen and other UI is told
				// that a window is up.
				GlobalUIManager.someWindowIsOn = true;
				GlobalUIManager.camera.cameraActive = false;
			break;
			case MenuState.BuildingList:
				GlobalUIManager.someWindowIsOn = true;
				GlobalUIManager.camera.cameraActive = false;
				// Negated overflow of the row: 20-unit margins on both sides plus cards and
				// 48-unit gaps, minus the screen width. Example: 6 cards of 300 give 40 + 1800 +
				// 240 = 2080, so maxScroll = -(2080 - 2048) = -32.
				maxScroll = -((buildingButtonList.Count*assets.buildingWindowTexture.width)+((buildingButtonList.Count-1)*48)+40 - assets.assetScreenWidth);
				// Only rows wider than three cards scroll; shorter rows are centered instead.
				if (buildingButtonList.Count > 3) 
				{
					if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
					{
						ChangeContentLocation();
					}
					else //Im tutorial pending state. We don't want to show random type.
					{
						// During the tutorial the row is pinned, so the highlighted card stays
						// where the tutorial arrow expects it.
						contentLocation.x = ((assets.assetScreenWidth - ((3 * assets.buildingWindowTexture.width) + (3 * 32))) / 2) - 20;
					}
				}
				else
				{
					// Centers n cards with 48-unit gaps. Example: 2 cards of 300 give (2048 - 648)
					// / 2 - 20 = 680. Setting xStart too means taps always pass OnGUI's 40-unit
					// drag test.
					contentLocation.x = ((assets.assetScreenWidth - ((buildingButtonList.Count * assets.buildingWindowTexture.width) + ((buildingButtonList.Count - 1) * 48))) / 2) - 20;
					xStart = contentLocation.x;
				}
			break;
		case MenuState.PrepareInfo:
				GlobalUIManager.someWindowIsOn = true;
				GlobalUIManager.camera.cameraActive = false;
				// Moves a fraction 10·deltaTime of the remaining distance each frame, about a
				// sixth at 60 fps, giving an ease-out. It snaps into BuildingInfo once within 6
				// units.
				buildingInfoCurPosition += ((endPosition - buildingInfoCurPosition) * 10) * Time.deltaTime;
				if (Vector2.Distance(buildingInfoCurPosition, endPosition) < 6)
				{
					menuState = MenuState.BuildingInfo;
				}
			break;
			case MenuState.UnloadInfo:
				GlobalUIManager.someWindowIsOn = true;
				GlobalUIManager.camera.cameraActive = false;
				// The same ease-out in reverse; on arrival the card row becomes interactive again.
				buildingInfoCurPosition += ((startPosition - buildingInfoCurPosition) * 10) * Time.deltaTime;
				if (Vector2.Distance(buildingInfoCurPosition, startPosition) < 6)
				{
					menuState = MenuState.BuildingList;
				}
			break;
		case MenuState.BuildingInfo:
				GlobalUIManager.someWindowIsOn = true;
				GlobalUIManager.camera.cameraActive = false;
				// Keeps the card exactly on its final spot after the approximate arrival test.
				buildingInfoCurPosition = endPosition;
			break;
		}
	}
	
	/// <summary>
	/// Immediate-mode drawing and input for the current state, run for every GUI event rather than
	/// once per frame. A state change made by a click takes effect for the remaining draws of that
	/// event. All rects are in asset-space units because of the scale matrix set below. The matrix
	/// and contentColor are restored at the end so other GUI code draws unscaled and uncolored.
	/// </summary>
	void OnGUI()
	{
		GUIContent guiInfo;
		
		// Set GUI to top depth
		GUI.depth = 0;
		
		// Reset the flag
		buildingBuildable = true;
		
		// Set gui scaling
		GUI.matrix = Matrix4x4.Scale( new Vector3( deviceScaleRatio, deviceScaleRatio, 1 ) );
		
		switch (menuState)
		{
			case MenuState.Closed:
				contentLocation = Vector2.zero;
				// Clears the drag target as well, so the next list starts unscrolled.
				target = 0;
				break;
			case MenuState.TypeList:
				// Draw background etc.
				DrawBackgroundDock();
				// The skin is set only around calls that use its named styles and is cleared again
				// between them.
				GUI.skin = skin;
				DrawResources();
				UtilityUI.DropShadowLabel(menuNameRect, "market", Color.black, "BuyMenuContentHeader");
				GUI.skin = null;
				
				GUI.BeginGroup(centerGroupRect);
					GUI.skin = skin;
					// The loop index doubles as the BuildingType value of each category card, and
					// the second card is labelled as pet houses.
					for (int i = 1; i < 4; i++)
					{
						// Card x is contentLocation.x + 20 + (i - 1) × (width + 48), vertically
						// centered in the center area.
						if (GUI.Button(new Rect(contentLocation.x + 20 + ((i - 1) * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture, GUIStyle.none))
						{
							// Any card click resets the scroll, even one the tutorial rejects.
							contentLocation = Vector2.zero;
							target = 0;
							// During the tutorial only the card that the current step asks for
							// reacts; once the tutorial is finished every card does.
							if ((TutorialAgent.state == TutorialState.SELECT_RESOURCE_BUILDINGS && i == 1)
								|| ((TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS && i == 2)
									|| ((TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS_FOR_DOGHOUSE && i == 2)
										|| TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)))
							{
								EventManager.Instance.PostEvent("UiOkButton");
								// The list is rebuilt from scratch for the chosen category on
								// every click.
								buildingButtonList.Clear();
								viewedBuildingType = (BuildingType)i;
								menuState = MenuState.BuildingList;
								contentLocation = Vector2.zero;
								// The tutorial steps are checked one after another; each matches a
								// distinct starting state, so at most one advance happens per
								// click.
								if(TutorialAgent.state == TutorialState.SELECT_RESOURCE_BUILDINGS && i == 1)
								{
									TutorialAgent.SetState(TutorialState.SELECT_FARM);
								}
								if(TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS && i == 2)
								{
									TutorialAgent.SetState(TutorialState.SELECT_CATBASKET);
								}
								if(TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS_FOR_DOGHOUSE && i == 2)
								{
									TutorialAgent.SetState(TutorialState.SELECT_DOGHOUSE);
								}
								switch (viewedBuildingType)
								{
									case BuildingType.Unit:
										// Lists unit buildings the player has none of yet, each
										// with level-1 cost, time and capacity, plus flags
										// evaluated for the current player level.
										foreach (UnitBuildingInformation info in UnitBuildings.buildingInformations)
										{
											if (BuildingInformations.CurrentBuildingAmount(BuildingType.Unit, (uint)info.buildingID) < 1)
											{
												buildingButtonList.Add(new BuildingBuyMenuButton(info.displayName, 
													info.buildingInfo, 
													info.GetStatistics(1).cost, 
													viewedBuildingType, 
													info.buildingID, 
													BuildingInformations.IsLevelRequirementMet(viewedBuildingType, (uint)info.buildingID, 1, Account.PlayerLevel), 
													BuildingInformations.IsMoreBuildingsAllowed(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.AllowedBuildingAmount(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.CurrentBuildingAmount(viewedBuildingType, (uint)info.buildingID), 
													info.unitCost, 
													info.GetStatistics(1).maxUnits,
												info.GetStatistics(1).buildingTime) );
												// if its missing the required player level, make it a "coming soon" type of object
												if (BuildingInformations.GetRequiredPlayerLevel(BuildingType.Unit, (uint)info.buildingID, 1) == 999)
												{
													buildingButtonList[buildingButtonList.Count - 1].comingSoon = true;
												}
											}
										}
										break;
									case BuildingType.Resource:
										foreach (ResourceBuildingInformation info in ResourceBuildings.buildingInformations)
										{
											// Same filter for resource buildings; a missing
											// description becomes an empty string so later text
											// measuring and drawing get a string.
											if (BuildingInformations.CurrentBuildingAmount(BuildingType.Resource, (uint)info.buildingID) < 1)
											{
												string buildingDescirption = info.description;
												if (buildingDescirption == null)
												{
													buildingDescirption = string.Empty;
												}
												buildingButtonList.Add(new BuildingBuyMenuButton(info.displayName, 
													buildingDescirption, 
													info.GetStatistics(1).cost, 
													viewedBuildingType, 
													info.buildingID, 
													BuildingInformations.IsLevelRequirementMet(viewedBuildingType, (uint)info.buildingID, 1, Account.PlayerLevel), 
													BuildingInformations.IsMoreBuildingsAllowed(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.AllowedBuildingAmount(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.CurrentBuildingAmount(viewedBuildingType, (uint)info.buildingID), 
													info.GetStatistics(1).generatingSpeed, 
													info.GetStatistics(1).maxAmount,
													info.GetStatistics(1).buildingTime) );
												// if its missing the required player level, make it a "coming soon" type of object
												if (BuildingInformations.GetRequiredPlayerLevel(BuildingType.Resource, (uint)info.buildingID, 1) == 999)
												{
													buildingButtonList[buildingButtonList.Count - 1].comingSoon = true;
												}
											}
										}
										break;
									case BuildingType.Decoration:
										// Decorations are listed regardless of how many are owned,
										// except ids 4 and 5; the two trailing stat values are
										// passed as 0.
										foreach (DecorationInformation info in Decorations.decorationInformations)
										{
											if ((info.buildingID != 4) && (info.buildingID != 5)) 
											{
												buildingButtonList.Add(new BuildingBuyMenuButton(info.displayName, 
													info.buildingInfo, 
													info.cost, 
													viewedBuildingType, 
													info.buildingID, 
													BuildingInformations.IsLevelRequirementMet(viewedBuildingType, (uint)info.buildingID, 1, Account.PlayerLevel), 
													BuildingInformations.IsMoreBuildingsAllowed(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.AllowedBuildingAmount(viewedBuildingType, (uint)info.buildingID, Account.PlayerLevel), 
													BuildingInformations.CurrentBuildingAmount(viewedBuildingType, (uint)info.buildingID), 
													0, 
													0,
													info.buildingTime) );
												// if its missing the required player level, make it a "coming soon" type of object
												if (BuildingInformations.GetRequiredPlayerLevel(BuildingType.Decoration, (uint)info.buildingID, 1) == 999)
												{
													buildingButtonList[buildingButtonList.Count - 1].comingSoon = true;
												}
											}
										}
										break;
								}
							}
						}
						// The second card has a fixed header; the others show their enum name in
						// upper case.
						if (i==2)
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + ((i - 1) * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), "PET HOUSES", Color.black, "BuyMenuContentHeader");
						}
						else
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + ((i - 1) * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), ((BuildingType)i).ToString().ToUpper(), Color.black, "BuyMenuContentHeader");
						}
						// Uses the level-1 building of the category as the card icon, falling back
						// to the premium currency icon when none is found.
						buildingIcon = VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName((BuildingType)i, 1));
						if (buildingIcon != null)
						{
							GUI.DrawTexture(new Rect(contentLocation.x + 20 + ((i - 1) * (assets.buildingWindowTexture.width + 48)) + ((assets.buildingWindowTexture.width - 232) / 2), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
						}
						else
						{
							GUI.DrawTexture(new Rect(contentLocation.x + 20 + ((i - 1) * (assets.buildingWindowTexture.width + 48)) + ((assets.buildingWindowTexture.width - 232) / 2), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), VillageAssetLinker.GetVillageResourceIcon(ResourceReward.ResourceType.Premium));
						}
					}
					GUI.skin = null;
				GUI.EndGroup();
				break;
			case MenuState.BuildingList:
				DrawBackgroundDock();
				GUI.skin = skin;
				DrawResources();
				// The header shows "Pet houses" for units, a currency name for Ability lists, and
				// otherwise the category enum name.
				if (viewedBuildingType.ToString().Equals("Unit"))
				{
					UtilityUI.DropShadowLabel(menuNameRect, "Pet houses", Color.black, "BuyMenuContentHeader");
				}
				else if (viewedBuildingType == BuildingType.Ability)
				{
					if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Gold", Color.black, "BuyMenuContentHeader");
					}
					else if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Diamonds", Color.black, "BuyMenuContentHeader");
					}
				}
				else
				{
					UtilityUI.DropShadowLabel(menuNameRect, viewedBuildingType.ToString(), Color.black, "BuyMenuContentHeader");
				}
				GUI.skin = null;
				GUI.BeginGroup(centerGroupRect);
					GUI.skin = skin;
					for (int i = 0; i < buildingButtonList.Count; i++)
					{
						// Reset per card so one denied card does not hide the build time of the
						// next.
						buildingBuildable = true;
						if (GUI.Button(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture, GUIStyle.none))
						{
							// A click counts only if the row moved less than 40 units since the
							// press, which separates taps from drags; during the tutorial the row
							// is pinned, so every click counts.
							if (TutorialAgent.state != TutorialState.TUTORIAL_FINISHED || Mathf.Abs(xStart - contentLocation.x) < 40)
							{
								// In the tutorial only the specific building the step names is
								// clickable; after it, every card is.
								if ((TutorialAgent.state == TutorialState.SELECT_FARM && (buildingButtonList[i].id == 1 && buildingButtonList[i].buildingType == BuildingType.Resource))
								|| ((TutorialAgent.state == TutorialState.SELECT_CATBASKET && (buildingButtonList[i].id == 1 && buildingButtonList[i].buildingType == BuildingType.Unit))
								|| ((TutorialAgent.state == TutorialState.SELECT_DOGHOUSE && (buildingButtonList[i].id == 2 && buildingButtonList[i].buildingType == BuildingType.Unit))
								|| TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)))
								{
									EventManager.Instance.PostEvent("UiOkButton");
									if(TutorialAgent.state == TutorialState.SELECT_FARM)
									{
										if(buildingButtonList[i].id == 1 && buildingButtonList[i].buildingType == BuildingType.Resource)
										{
											//Allow pressing buy button from tutorial.
											TutorialAgent.SetState(TutorialState.SELECT_BUY_FOR_FARM);
										} 
									}
									else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET)
									{
										if(buildingButtonList[i].id == 1 && buildingButtonList[i].buildingType == BuildingType.Unit)
										{
											//Allow pressing buy button from tutorial.
											TutorialAgent.SetState(TutorialState.SELECT_BUY_FOR_CATBASKET);
										} 
									}
									else if(TutorialAgent.state == TutorialState.SELECT_DOGHOUSE)
									{
										if(buildingButtonList[i].id == 2 && buildingButtonList[i].buildingType == BuildingType.Unit)
										{
											//Allow pressing buy button from tutorial.
											TutorialAgent.SetState(TutorialState.SELECT_BUY_FOR_DOGHOUSE);
										} 
									}

									// Currency-pack cards skip the popup and start the purchase
									// straight from the list.
									if (viewedBuildingType == BuildingType.Ability)
									{
										if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
										{
											BuyInAppProduct(ResourceReward.ResourceType.Premium, buildingButtonList[i].id);
										}
										else if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
										{
											BuyInAppProduct(ResourceReward.ResourceType.Currency, buildingButtonList[i].id);
										}
									}
									else
									{
										// startPosition uses the full screen height because the
										// popup card is drawn in a full-screen group, not inside
										// centerGroupRect.
										startPosition = new Vector2(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.assetScreenHeight - assets.buildingWindowTexture.height) / 2);
										endPosition = new Vector2(popupLeftPosition, (assets.assetScreenHeight - assets.buildingWindowTexture.height) / 2);
										buildingInfoCurPosition = startPosition;
										buildingToView = i;
										menuState = MenuState.PrepareInfo;
										// Snapshots the card's count and level flag for the
										// build-button checks in BuildingInfo.
										buildingAmountByType = buildingButtonList[i].currentAmount;
										levelRequirementFilled = buildingButtonList[i].levelRequirementMet;
									}
								}
							}
						}
						// Any card whose name starts with "Road" is labelled just "Road".
						if (buildingButtonList[i].name.StartsWith("Road"))
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), "Road", Color.black, "BuyMenuContentHeader");
						}
						else if (buildingButtonList[i].buildingType == BuildingType.Ability)
						{
							// Currency names are inset by 8 units on each side and use a separate
							// style.
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 28 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width - 16, 38), buildingButtonList[i].name, Color.black, "BuyMenuCurrencyDisplayName");
						}
						else
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), buildingButtonList[i].name, Color.black, "BuyMenuContentHeader");
						}
						// The status line sits 334 units below the card top, the same spot
						// DrawTime uses. "Coming soon" beats the level requirement, which beats
						// the count or gold checks.
						if (buildingButtonList[i].comingSoon) 
						{
							buildingBuildable = false;
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Coming soon", Color.black, "DeniedDescription");
						}
						else if (!buildingButtonList[i].levelRequirementMet) 
						{
							buildingBuildable = false;
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Level " + BuildingInformations.GetRequiredPlayerLevel(viewedBuildingType, (uint)buildingButtonList[i].id, 1).ToString() + " required", Color.black, "DeniedDescription");
						}
						else
						{
							// Non-decorations are judged by the allowed-count flag, decorations
							// only by whether current gold covers the cost.
							if (viewedBuildingType != BuildingType.Decoration)
							{
								if (!buildingButtonList[i].moreAllowed) 
								{
									buildingBuildable = false;
									GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
								}
								GUI.contentColor = Color.white;
							}
							else
							{
								if (buildingButtonList[i].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
								{
									buildingBuildable = false;
								}
							}
						}
						// These must run after the status checks above, because DrawTime reads
						// buildingBuildable.
						DrawIcon(i);
						DrawTime(i);
						DrawCost(i);
					}
					GUI.skin = null;
				GUI.EndGroup();
				break;
			// While the card slides, the other cards are drawn as inert textures with their cost,
			// then an opaque overlay, then the moving card on top.
			case MenuState.PrepareInfo:
			case MenuState.UnloadInfo:
				GUI.skin = skin;
				DrawBackgroundDock();
				if (viewedBuildingType.ToString().Equals("Unit"))
				{
					UtilityUI.DropShadowLabel(menuNameRect, "Pet houses", Color.black, "BuyMenuContentHeader");
				}
				else if (viewedBuildingType == BuildingType.Ability)
				{
					if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Gold", Color.black, "BuyMenuContentHeader");
					}
					else if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Diamonds", Color.black, "BuyMenuContentHeader");
					}
				}
				else
				{
					UtilityUI.DropShadowLabel(menuNameRect, viewedBuildingType.ToString(), Color.black, "BuyMenuContentHeader");
				}
				GUI.BeginGroup(centerGroupRect);
				for (int i = 0; i < buildingButtonList.Count; i++)
				{
					// The card being animated is skipped here and drawn separately above the
					// overlay.
					if (i != buildingToView)
					{
						GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture);
						GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 50, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 100, assets.coinTexture.width / 2, assets.coinTexture.height / 2), assets.coinTexture);
						if (buildingButtonList[i].name.StartsWith("Road"))
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), "Road", Color.black, "BuyMenuContentHeader");
						}
						else
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), buildingButtonList[i].name, Color.black, "BuyMenuContentHeader");
						}
						if (buildingButtonList[i].comingSoon) 
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Coming soon", Color.black, "DeniedDescription");
						}
						else if (!buildingButtonList[i].levelRequirementMet) 
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Level " + BuildingInformations.GetRequiredPlayerLevel(viewedBuildingType, (uint)buildingButtonList[i].id, 1).ToString() + " required", Color.black, "DeniedDescription");
						}
						else
						{
							if (viewedBuildingType != BuildingType.Decoration)
							{
								if (!buildingButtonList[i].moreAllowed) 
								{
									GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
								}
								GUI.contentColor = Color.white;
							}
							else
							{
								if (buildingButtonList[i].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
								{
								}
							}
						}
						buildingIcon = VillageAssetLinker.GetVillageIcon(buildingButtonList[i].name);
						if (buildingIcon != null)
						{
							GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + ((assets.buildingWindowTexture.width - 232) / 2), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
						}
						UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 50, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), buildingButtonList[i].cost.ToString(), Color.black, "BuyMenuBuildingCost");
					}
				}
				GUI.skin = null;
				GUI.EndGroup();
				
				// Covers everything drawn so far. The balances are redrawn above it so they stay
				// visible, though DrawResources reacts to clicks only in TypeList and
				// BuildingList.
				GUI.DrawTexture(fullScreenRect, assets.backgroundOpaqueTexture);
				GUI.skin = skin;
				DrawResources();
				GUI.skin = null;
				
				// Full-screen group because buildingInfoCurPosition is in whole-screen asset
				// coordinates.
				GUI.BeginGroup(new Rect(0, 0, assets.assetScreenWidth, assets.assetScreenHeight));
				GUI.DrawTexture(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture);
				GUI.skin = skin;
				// DrawIcon, DrawTime and DrawCost have no UnloadInfo case, so while sliding back
				// the card shows only its frame, name and status.
				DrawIcon(buildingToView);
				DrawTime(buildingToView);
				DrawCost(buildingToView);
				
				if (buildingButtonList[buildingToView].name.StartsWith("Road"))
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24, assets.buildingWindowTexture.width, 38), "Road", Color.black, "BuyMenuContentHeader");
				}
				else
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24, assets.buildingWindowTexture.width, 38), buildingButtonList[buildingToView].name, Color.black, "BuyMenuContentHeader");
				}
				if (buildingButtonList[buildingToView].comingSoon) 
				{
					buildingBuildable = false;
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), "Coming soon", Color.black, "DeniedDescription");
				}
				else if (!buildingButtonList[buildingToView].levelRequirementMet) 
				{
					buildingBuildable = false;
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), "Level " + BuildingInformations.GetRequiredPlayerLevel(viewedBuildingType, (uint)buildingButtonList[buildingToView].id, 1).ToString() + " required", Color.black, "DeniedDescription");
				}
				else
				{
					if (viewedBuildingType != BuildingType.Decoration)
					{
						if (!buildingButtonList[buildingToView].moreAllowed) 
						{
							buildingBuildable = false;
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
						}
						GUI.contentColor = Color.white;
					}
					else
					{
						if (buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
						{
							buildingBuildable = false;
						}
					}
				}
				GUI.skin = null;
				GUI.EndGroup();
				break;

			case MenuState.BuildingInfo:
				// Content starts 30 units down inside the popup's inner group each pass.
				contentDrawY = 30;
				GUI.skin = skin;

				// Draw background etc.
				DrawBackgroundDock();
				if (viewedBuildingType.ToString().Equals("Unit"))
				{
					UtilityUI.DropShadowLabel(menuNameRect, "Pet houses", Color.black, "BuyMenuContentHeader");
				}
				else if (viewedBuildingType == BuildingType.Ability)
				{
					if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Gold", Color.black, "BuyMenuContentHeader");
					}
					else if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
					{
						UtilityUI.DropShadowLabel(menuNameRect, "Diamonds", Color.black, "BuyMenuContentHeader");
					}
				}
				else
				{
					UtilityUI.DropShadowLabel(menuNameRect, viewedBuildingType.ToString(), Color.black, "BuyMenuContentHeader");
				}
				// Background cards are redrawn as in the slide states, but without buttons, so the
				// row cannot be clicked behind the popup.
				GUI.BeginGroup(centerGroupRect);
				for (int i = 0; i < buildingButtonList.Count; i++)
				{
					if (i != buildingToView)
					{
						GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture);
						if (buildingButtonList[i].name.StartsWith("Road"))
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), "Road", Color.black, "BuyMenuContentHeader");
						}
						else
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24, assets.buildingWindowTexture.width, 38), buildingButtonList[i].name, Color.black, "BuyMenuContentHeader");
						}
						if (buildingButtonList[i].comingSoon) 
						{
							buildingBuildable = false;
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Coming soon", Color.black, "DeniedDescription");
						}
						else if (!buildingButtonList[i].levelRequirementMet) 
						{
							UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), "Level " + BuildingInformations.GetRequiredPlayerLevel(viewedBuildingType, (uint)buildingButtonList[i].id, 1).ToString() + " required", Color.black, "DeniedDescription");
						}
						else
						{
							if (viewedBuildingType != BuildingType.Decoration)
							{
								if (!buildingButtonList[i].moreAllowed) 
								{
									GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
								}
								GUI.contentColor = Color.white;
							}
							else
							{
								if (buildingButtonList[i].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
								{
								}
							}
						}
						buildingIcon = VillageAssetLinker.GetVillageIcon(buildingButtonList[i].name);
						if (buildingIcon != null)
						{
							GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + ((assets.buildingWindowTexture.width - 232) / 2), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
						}
						UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 50, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), buildingButtonList[i].cost.ToString(), Color.black, "BuyMenuBuildingCost");
					}
				}
				GUI.EndGroup();
				
				GUI.DrawTexture(fullScreenRect, assets.backgroundOpaqueTexture);
				DrawResources();
				
				GUI.BeginGroup(new Rect(0, 0, assets.assetScreenWidth, assets.assetScreenHeight));
				// Popup box 591 × 414, vertically centered, starting 8 units left of the card's
				// right edge so the two overlap. The inner group is inset 24 across and 30 down
				// and is 543 × 335; 335 is the visible height behind maxScroll.
				GUI.Box(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8, (assets.assetScreenHeight - 414) / 2, 591, 414), string.Empty);
				GUI.BeginGroup(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + 24, (assets.assetScreenHeight - 414) / 2 + 30, 543, 335));
				string removedBuildingName;
				switch (viewedBuildingType)
				{
					// Only the first matching denial reason is shown; each one takes a 41-unit box
					// plus spacing, for 55 units of cursor advance.
					case BuildingType.Resource:
						if (buildingButtonList[buildingToView].comingSoon)
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Coming in a later version", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].levelRequirementMet) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Your level is not high enough", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].moreAllowed) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You can't build more " + buildingButtonList[buildingToView].name + "s on this level", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (GlobalUIManager.microVillageUI.houseInconstruction)
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							if(selectedHouseScript != null && selectedHouseScript.state == BuildingState.InConstruction)
							{
								UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Building is in construction" , Color.black, "DeniedDescription");
							}
							else
							{
								UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Another building in construction" , Color.black, "DeniedDescription");
							}
							contentDrawY += 55;
						}
						else if (RemovingInProgress(out removedBuildingName))
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Can't build while removing a " + removedBuildingName , Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You don't have enough gold", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						// Pads the info box so its bottom stays fixed whatever denial box precedes
						// it. Example: with no denial the cursor is 30 and the padding 230; after
						// one denial it is 85 and the padding 175. Either way the box ends at 260
						// plus one line height.
						float emptySpace = 260 - contentDrawY;
						GUI.contentColor = Color.white;
						guiInfo = new GUIContent(buildingButtonList[buildingToView].info);
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(new GUIContent(" "), 463) + emptySpace), string.Empty, "BuyMenuContentBox");
					// Searches for a literal backslash followed by n in the text. Text without
					// that pair and longer than 10 characters gets a real line break at the first
					// space at or after index 32, and that space is replaced.
					int lineBreakIndex = guiInfo.text.IndexOf("\\n");
						if (lineBreakIndex<0 && guiInfo.text.Length > 10)
						{
							// The length check guards IndexOf, whose start index 32 would be out
							// of range for shorter text. Example: a 40-character text with a space
							// at 35 breaks at 35.
							lineBreakIndex = guiInfo.text.Length > 32 ? guiInfo.text.IndexOf(" ", 32) : -1;
							if (lineBreakIndex>0) //No line break in the text. Make one using first space that occurs after 32 characters.
							{
								string newInfoString = guiInfo.text.Substring (0, lineBreakIndex) +"\n"+ guiInfo.text.Substring (lineBreakIndex+1);
								UtilityUI.DropShadowLabelColored(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), newInfoString, Color.black, "TutorialText");
							}
							else
							{
								UtilityUI.DropShadowLabelColored(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "TutorialText");
							}
						}
						else
						{
							UtilityUI.DropShadowLabelColored(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "TutorialText");
						}
						// Advances past the fixed-height box, less 10 units of overlap.
						contentDrawY += GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(new GUIContent(" "), 463) + emptySpace - 10;
						viewedContentHeight = contentDrawY;
						// Negative when the content is taller than the 335-unit view. Example:
						// content ending at 400 gives -65; otherwise the value is clamped to 0.
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
					// Units show two stat boxes side by side: the card's rate value under "unit
					// cost" and its capacity. They take 98 units before any denial box.
					case BuildingType.Unit:
						GUI.Box(new Rect(30, contentLocation.y + contentDrawY + 20, 231, 64), string.Empty, "BuyMenuContentBox");
						GUI.DrawTexture(new Rect(20, contentLocation.y + contentDrawY + 12, assets.coinTexture.width, assets.coinTexture.height), assets.coinTexture);
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY, 241, 38), "unit cost", Color.black, "BuyMenuInfoHeader");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 40, 241, 38), buildingButtonList[buildingToView].rate.ToString(), Color.black, "BuyMenuInfoHeader");
						
						GUI.Box(new Rect(291, contentLocation.y + contentDrawY + 20, 231, 64), string.Empty, "BuyMenuContentBox");
						// The icon comes from the unit that this building houses, looked up
						// through the unit-building table by the card's id.
						GUI.DrawTexture(new Rect(291-10, contentLocation.y + contentDrawY + 12, assets.coinTexture.width, assets.coinTexture.height), VillageAssetLinker.GetUnitIcon(UnitBuildings.GetBuildingInformation(buildingButtonList[buildingToView].id).unitID));
						UtilityUI.DropShadowLabel(new Rect(291+10, contentLocation.y + contentDrawY, 241, 38), "Capacity", Color.black, "BuyMenuInfoHeader");
						UtilityUI.DropShadowLabel(new Rect(291+10, contentLocation.y + contentDrawY + 40, 241, 38), buildingButtonList[buildingToView].capacity.ToString(), Color.black, "BuyMenuInfoHeader");
						contentDrawY += 98;
						
						if (buildingButtonList[buildingToView].comingSoon)
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Coming in a later version", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].levelRequirementMet) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Your level is not high enough", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].moreAllowed) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You can't build more " + buildingButtonList[buildingToView].name + "s on this level", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (GlobalUIManager.microVillageUI.houseInconstruction)
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							if(selectedHouseScript != null && selectedHouseScript.state == BuildingState.InConstruction)
							{
								UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Building is in construction" , Color.black, "DeniedDescription");
							}
							else
							{
								UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Another building in construction" , Color.black, "DeniedDescription");
							}
							contentDrawY += 55;
						}
						else if (RemovingInProgress(out removedBuildingName))
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Can't build while removing a " + removedBuildingName, Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You don't have enough gold", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						GUI.contentColor = Color.white;
						guiInfo = new GUIContent(buildingButtonList[buildingToView].info);
						// The box is measured at width 503 plus 40 of padding, while the text is
						// measured at 463; the cursor then advances by the text height plus 64.
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 503) + 40), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "BuyMenuInfoContent");
						contentDrawY += GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463) + 64;
						viewedContentHeight = contentDrawY;
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
					// Decorations have no construction or removal messages, and the gold message
					// is skipped while a house is under construction.
					case BuildingType.Decoration:
						if (buildingButtonList[buildingToView].comingSoon)
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Coming in a later version", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].levelRequirementMet) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "Your level is not high enough", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else if (!buildingButtonList[buildingToView].moreAllowed) 
						{
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
							GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
							UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You can't build more " + buildingButtonList[buildingToView].name + "s on this level", Color.black, "DeniedDescription");
							contentDrawY += 55;
						}
						else 
						{
							if (!GlobalUIManager.microVillageUI.houseInconstruction)
							{
								if (buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
								{
									GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
									GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, 41), string.Empty, "BuyMenuContentBox");
									UtilityUI.DropShadowLabel(new Rect(20, contentLocation.y + contentDrawY + 10, 503, 21), "You don't have enough gold", Color.black, "DeniedDescription");
									contentDrawY += 55;
								}
							}
						}
						GUI.contentColor = Color.white;
						guiInfo = new GUIContent(buildingButtonList[buildingToView].info);
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 503) + 40), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "BuyMenuInfoContent");
						contentDrawY += GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463);
						viewedContentHeight = contentDrawY;
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
					// Currency packs show only their description text.
					case BuildingType.Ability:
						GUI.contentColor = Color.white;
						guiInfo = new GUIContent(buildingButtonList[buildingToView].info);
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 503) + 40), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "BuyMenuInfoContent");
						contentDrawY += GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463);
						viewedContentHeight = contentDrawY;
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
				}
				GUI.EndGroup();
				GUI.skin = null;
				// Close button on the popup's top-right corner, overhanging by 20% of its size; it
				// only reacts once the tutorial is finished.
				if (GUI.Button(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + 591 - (assets.cancelButtonTexture.width * 0.8f), (assets.assetScreenHeight - 414) / 2 - (assets.cancelButtonTexture.height * 0.2f), assets.cancelButtonTexture.width, assets.cancelButtonTexture.height), assets.cancelButtonTexture, GUIStyle.none))
				{
					if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
					{
						EventManager.Instance.PostEvent("UiCancelButton");
						// Hands the card to UnloadInfo, which slides it back and then reopens the
						// row.
						menuState = MenuState.UnloadInfo;
						contentLocation.y = 0;
						if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_FARM)
						{
							if(viewedBuildingType == BuildingType.Resource && buildingButtonList[buildingToView].id == 1)
							{
								TutorialAgent.SetState(TutorialState.SELECT_FARM);
							} 
						}
						else if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_CATBASKET)
						{
							if(viewedBuildingType == BuildingType.Unit && buildingButtonList[buildingToView].id == 1)
							{
								TutorialAgent.SetState(TutorialState.SELECT_CATBASKET);
							} 
						}
					}
				}
				// Despite its name, amountFilled is true when another building of this kind may
				// still be built: owned count below the allowed amount for the player level, or
				// any decoration.
				bool amountFilled = false;
				bool removingInProgress = false;
				if(RemovingInProgress() && viewedBuildingType != BuildingType.Ability)
				{
					removingInProgress = true;
				}
				if (viewedBuildingType != BuildingType.Ability)
				{
					int maxAmount = BuildingInformations.AllowedBuildingAmount(viewedBuildingType, (uint)buildingButtonList[buildingToView].id, Account.PlayerLevel);
					
					if (buildingAmountByType < maxAmount || viewedBuildingType == BuildingType.Decoration)
					{
						amountFilled = true;
					}
				}
				
				// Currency packs always get a working buy button, regardless of gold, construction
				// or removal.
				if (viewedBuildingType == BuildingType.Ability)
				{
					if (GUI.Button(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.buyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.buyButtonTexture.height * 0.8f) , assets.buyButtonTexture.width, assets.buyButtonTexture.height), assets.buyButtonTexture, GUIStyle.none))
					{
						EventManager.Instance.PostEvent("UiOkButton");
						if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
						{
							BuyInAppProduct(ResourceReward.ResourceType.Premium, buildingButtonList[buildingToView].id);
						}
						else if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
						{
							BuyInAppProduct(ResourceReward.ResourceType.Currency, buildingButtonList[buildingToView].id);
						}
					}
				}
				else if ((!removingInProgress) && (buildingButtonList[buildingToView].cost <= Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) && !GlobalUIManager.microVillageUI.houseInconstruction && amountFilled && levelRequirementFilled)
				{
					// The enabled build button needs no removal in progress, enough gold, no house
					// under construction, room for another building and the level requirement. In
					// the tutorial only the named building's press goes through.
					if (GUI.Button(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.buyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.buyButtonTexture.height * 0.8f) , assets.buyButtonTexture.width, assets.buyButtonTexture.height), assets.buyButtonTexture, GUIStyle.none))
					{
						if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_FARM && (buildingButtonList[buildingToView].id == 1 && buildingButtonList[buildingToView].buildingType == BuildingType.Resource)
							|| ((TutorialAgent.state == TutorialState.SELECT_BUY_FOR_CATBASKET && (buildingButtonList[buildingToView].id == 1 && buildingButtonList[buildingToView].buildingType == BuildingType.Unit))
							|| ((TutorialAgent.state == TutorialState.SELECT_BUY_FOR_DOGHOUSE && (buildingButtonList[buildingToView].id == 2 && buildingButtonList[buildingToView].buildingType == BuildingType.Unit))
							|| TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)))
						{
							EventManager.Instance.PostEvent("UiOkButton");
							// The menu closes before AddBuilding so the village UI takes over for
							// placement; each category's table supplies the building form.
							menuState = MenuState.Closed;
							GlobalUIManager.someWindowIsOn = false;
							switch (viewedBuildingType)
							{
								case BuildingType.Resource:
									GlobalUIManager.microVillageUI.AddBuilding(buildingButtonList[buildingToView].id, ResourceBuildings.GetBuildingInformation(buildingButtonList[buildingToView].id).buildingForm, viewedBuildingType, false, buildingButtonList[buildingToView].name);
									break;
								case BuildingType.Unit:
									GlobalUIManager.microVillageUI.AddBuilding(buildingButtonList[buildingToView].id, UnitBuildings.GetBuildingInformation(buildingButtonList[buildingToView].id).buildingForm, viewedBuildingType, false, buildingButtonList[buildingToView].name);
									break;
								case BuildingType.Decoration:
									GlobalUIManager.microVillageUI.AddBuilding(buildingButtonList[buildingToView].id, Decorations.GetDecorationInformation(buildingButtonList[buildingToView].id).buildingForm, viewedBuildingType, false, buildingButtonList[buildingToView].name);
									break;
							}
							// Moves the tutorial from "buy" to "place" for the building just
							// bought.
							if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_FARM)
							{
								if(buildingButtonList[buildingToView].buildingType == BuildingType.Resource && buildingButtonList[buildingToView].id == 1)
								{
									//Set state to cancel buildmenu and place farm
									TutorialAgent.SetState(TutorialState.PLACE_FARM);
								} 
							}
							else if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_CATBASKET)
							{
								if(buildingButtonList[buildingToView].buildingType == BuildingType.Unit && buildingButtonList[buildingToView].id == 1)
								{
									//Set state to cancel buildmenu and place catbasket.
									TutorialAgent.SetState(TutorialState.PLACE_CATBASKET);
								} 
							}
							else if(TutorialAgent.state == TutorialState.SELECT_BUY_FOR_DOGHOUSE)
							{
								if(buildingButtonList[buildingToView].buildingType == BuildingType.Unit && buildingButtonList[buildingToView].id == 2)
								{
									//Set state to cancel buildmenu and place doghouse.
									TutorialAgent.SetState(TutorialState.PLACE_DOGHOUSE);
								}
							}
						}
					}
				}
				else if ((buildingButtonList[buildingToView].cost <= Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) && amountFilled && levelRequirementFilled && viewedBuildingType == BuildingType.Decoration)
				{
					// Decorations reach this branch while a removal or construction blocks the
					// first branch, so they can still be bought then, given gold, room and level.
					if (GUI.Button(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.buyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.buyButtonTexture.height * 0.8f) , assets.buyButtonTexture.width, assets.buyButtonTexture.height), assets.buyButtonTexture, GUIStyle.none))
					{
						EventManager.Instance.PostEvent("UiOkButton");
						menuState = MenuState.Closed;
						GlobalUIManager.someWindowIsOn = false;
						GlobalUIManager.microVillageUI.AddBuilding(buildingButtonList[buildingToView].id, Decorations.GetDecorationInformation(buildingButtonList[buildingToView].id).buildingForm, viewedBuildingType, false, buildingButtonList[buildingToView].name);
					}
				}
				else
				{
					// When gold is the only thing missing, a widened buy texture is drawn instead:
					// 1.5× wide and shifted left by a quarter width, so it stays centered.
					// Example: width 200 becomes 300 at x - 50. Pressing it closes the menu and
					// opens the WantToBuyMore object for gold.
					if ((buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) && !GlobalUIManager.microVillageUI.houseInconstruction && amountFilled && levelRequirementFilled && !RemovingInProgress())
					{
						Rect buybutton = new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.deniedBuyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.deniedBuyButtonTexture.height * 0.8f) , assets.deniedBuyButtonTexture.width, assets.deniedBuyButtonTexture.height);
						buybutton = new Rect(buybutton.x - buybutton.width*0.25f,buybutton.y,buybutton.width*1.5f,buybutton.height);
						GUI.DrawTexture(buybutton, assets.buyButtonTexture);
						if (GUI.Button(buybutton, string.Empty, GUIStyle.none))
						{
							EventManager.Instance.PostEvent("UiOkButton");
							menuState = MenuState.Closed;
							GameObject wantToBuyMore = GameObject.FindGameObjectWithTag("WantToBuyMore");
							wantToBuyMore.GetComponent<WantToBuyMore>().Activate(ResourceReward.ResourceType.Currency);
						}
					}
					else
					{
						// Every other blocked case draws the denied texture with no click
						// handling.
						GUI.DrawTexture(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.deniedBuyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.deniedBuyButtonTexture.height * 0.8f) , assets.deniedBuyButtonTexture.width, assets.deniedBuyButtonTexture.height), assets.deniedBuyButtonTexture);
					}
					// From here removingInProgress also marks that the enabled build button was
					// not drawn; the label coloring below reads it that way.
					removingInProgress = true;
				}
				GUI.skin = skin;
				if (viewedBuildingType == BuildingType.Decoration)
				{
					GUI.contentColor = new Color(1, 1, 1, 1);
				}
				else if (removingInProgress && buildingButtonList[buildingToView].cost <= Account.GetResourceAmount(ResourceReward.ResourceType.Currency))
				{
					// The label turns dark green when the build was blocked but gold would cover
					// the cost.
					GUI.contentColor = new Color(42 / 255f, 69 / 255f, 37 / 255f, 1);
				}
				// The BUILD label is vertically centered on the buy button area.
				UtilityUI.DropShadowLabel(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.buyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.buyButtonTexture.height * 0.8f) + ((assets.buyButtonTexture.height - 38) / 2), assets.buyButtonTexture.width, 38), "BUILD", Color.black, "BuyMenuContentHeader");
				GUI.contentColor = Color.white;
				buildingBuildable = true;

				GUI.contentColor = Color.white;
				// The detail card is redrawn last so it sits above the overlay and the popup box.
				GUI.DrawTexture(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture);
				if (buildingButtonList[buildingToView].name.StartsWith("Road"))
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24, assets.buildingWindowTexture.width, 38), "Road", Color.black, "BuyMenuContentHeader");
				}
				else
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24, assets.buildingWindowTexture.width, 38), buildingButtonList[buildingToView].name, Color.black, "BuyMenuContentHeader");
				}
				if (buildingButtonList[buildingToView].comingSoon) 
				{
					buildingBuildable = false;
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), "Coming soon", Color.black, "DeniedDescription");
				}
				else if (!buildingButtonList[buildingToView].levelRequirementMet) 
				{
					buildingBuildable = false;
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), "Level " + BuildingInformations.GetRequiredPlayerLevel(viewedBuildingType, (uint)buildingButtonList[buildingToView].id, 1).ToString() + " required", Color.black, "DeniedDescription");
				}
				else
				{
					if (viewedBuildingType != BuildingType.Decoration)
					{
						if (!buildingButtonList[buildingToView].moreAllowed) 
						{
							buildingBuildable = false;
							GUI.contentColor = new Color(230f / 255f, 40f / 255f, 33f / 255f, 1);
						}
						GUI.contentColor = Color.white;
					}
					else
					{
						if (buildingButtonList[buildingToView].cost > Account.GetResourceAmount(ResourceReward.ResourceType.Currency)) 
						{
							buildingBuildable = false;
						}
					}
				}
				DrawIcon(buildingToView);
				DrawTime(buildingToView);
				DrawCost(buildingToView);
				
				GUI.skin = null;
				GUI.EndGroup();
				// Re-asserted every pass so other UI keeps treating a window as open while the
				// popup shows.
				GlobalUIManager.someWindowIsOn = true;
				break;
			// Read-only info popup driven by buildingID and buildingName rather than the card
			// list; closing goes straight to Closed.
			case MenuState.Info:
				GlobalUIManager.someWindowIsOn = true;
				endPosition = new Vector2(popupLeftPosition, (assets.assetScreenHeight - assets.buildingWindowTexture.height) / 2);
				buildingInfoCurPosition = endPosition;
				
				GUI.skin = skin;
				contentDrawY = 30;
				
				GUI.BeginGroup(new Rect(0, 0, assets.assetScreenWidth, assets.assetScreenHeight));
				GUI.Box(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8, (assets.assetScreenHeight - 414) / 2, 591, 414), string.Empty);
				GUI.BeginGroup(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + 24, (assets.assetScreenHeight - 414) / 2 + 30, 543, 335));
				switch (viewedBuildingType)
				{
					case BuildingType.Resource:
						guiInfo = new GUIContent(ResourceBuildings.GetBuildingInformation((int)buildingID).description);
						// The resource description box has a fixed height of 293; the scroll
						// height assumes 283 units of text plus 64.
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY + 20 - 20, 503, 293), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabelColored(new Rect(20, contentLocation.y + contentDrawY + 40 - 20, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 283)), guiInfo.text, Color.black, "TutorialText");
						viewedContentHeight = contentDrawY + 283 + 64;
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
					case BuildingType.Unit:
						GUI.Box(new Rect(30, contentLocation.y + contentDrawY + 20, 231, 64), string.Empty, "BuyMenuContentBox");
						GUI.DrawTexture(new Rect(20, contentLocation.y + contentDrawY + 12, assets.coinTexture.width, assets.coinTexture.height), assets.coinTexture);
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY, 241, 38), "unit cost", Color.black, "BuyMenuInfoHeader");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 40, 241, 38), UnitBuildings.GetBuildingInformation((int)buildingID).unitCost.ToString(), Color.black, "BuyMenuInfoHeader");
						
						GUI.Box(new Rect(291, contentLocation.y + contentDrawY + 20, 231, 64), string.Empty, "BuyMenuContentBox");
						GUI.DrawTexture(new Rect(281, contentLocation.y + contentDrawY + 12, assets.coinTexture.width, assets.coinTexture.height), VillageAssetLinker.GetUnitIcon(UnitBuildings.GetBuildingInformation((int)buildingID).unitID));
						UtilityUI.DropShadowLabel(new Rect(301, contentLocation.y + contentDrawY, 241, 38), "Capacity", Color.black, "BuyMenuInfoHeader");
						// Capacity is read from level 1 statistics regardless of any building
						// level.
						int cap = UnitBuildings.GetStatistics(buildingID, 1).maxUnits;
						UtilityUI.DropShadowLabel(new Rect(170, contentLocation.y + contentDrawY + 40, 241, 38), cap.ToString(), Color.black, "UpgradeMenuWhiteText");
						guiInfo = new GUIContent(UnitBuildings.GetBuildingInformation((int)buildingID).buildingInfo);
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY + 20 + 90, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 503) + 40), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 40 + 90, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "BuyMenuInfoContent");
						viewedContentHeight = contentDrawY + GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463) + 64;
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
					case BuildingType.Decoration:
						guiInfo = new GUIContent(Decorations.GetDecorationInformation((int)buildingID).buildingInfo);
						GUI.Box(new Rect(20, contentLocation.y + contentDrawY, 503, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 503) + 40), string.Empty, "BuyMenuContentBox");
						UtilityUI.DropShadowLabel(new Rect(40, contentLocation.y + contentDrawY + 20, 463, GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463)), guiInfo.text, Color.black, "BuyMenuInfoContent");
						viewedContentHeight = contentDrawY + GUI.skin.GetStyle("BuyMenuInfoContent").CalcHeight(guiInfo, 463);
						maxScroll = 335 - viewedContentHeight;
						if (maxScroll > 0) { maxScroll = 0; }
						break;
				}
				GUI.EndGroup();
				if (GUI.Button(new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + 591 - (assets.cancelButtonTexture.width * 0.8f), (assets.assetScreenHeight - 414) / 2 - (assets.cancelButtonTexture.height * 0.2f), assets.cancelButtonTexture.width, assets.cancelButtonTexture.height), assets.cancelButtonTexture, GUIStyle.none))
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					menuState = MenuState.Closed;
					GlobalUIManager.someWindowIsOn = false;
					contentLocation.y = 0;
				}
				
				// Only resource and unit buildings get a title name here; decorations show an
				// empty title.
				string localName = string.Empty;			
				switch (viewedBuildingType)
				{
					case BuildingType.Resource:
						localName = ResourceBuildings.GetBuildingInformation((int)buildingID).displayName;
						break;
					case BuildingType.Unit:
						localName = UnitBuildings.GetBuildingInformation((int)buildingID).displayName;
						break;
				}
				GUI.contentColor = Color.white;
				GUI.DrawTexture(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height), assets.buildingWindowTexture);
				UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24, assets.buildingWindowTexture.width, 38), localName, Color.black, "BuyMenuContentHeader");
				buildingIcon = VillageAssetLinker.GetVillageIcon(buildingName);
				if (buildingIcon != null)
				{
					GUI.DrawTexture(new Rect(buildingInfoCurPosition.x + ((assets.buildingWindowTexture.width - 232) / 2), buildingInfoCurPosition.y + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
				}
				
				GUI.skin = null;
				GUI.EndGroup();
				break;
		}
		// Restores the identity matrix so GUI drawn after this component is not scaled.
		GUI.matrix = Matrix4x4.identity;
		GUI.contentColor = Color.white;
	}
	
	/// <summary>
	/// Screen-space point at the top-center of a list card. It adds the center group offset to the
	/// card rect, then applies the same scale as OnGUI. Example: content x 0, index 1, width 300
	/// and group x 0 give 20 + 348 + 150 = 518, which becomes 259 at scale 0.5. The y axis is
	/// top-down, as in GUI.
	/// </summary>
	public Vector2 GetArrowPosition(int buttonIndex)
	{
		Vector2 position = Vector2.zero;
		Rect localPos = new Rect(contentLocation.x + 20 + (buttonIndex * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2, assets.buildingWindowTexture.width, assets.buildingWindowTexture.height);
		position.x += centerGroupRect.x;
		position.y += centerGroupRect.y;
		position.x += localPos.x + (localPos.width * 0.5f);
		position.y += localPos.y;
		position = Matrix4x4.Scale( new Vector3( deviceScaleRatio, deviceScaleRatio, 1 ) ) * position;
		return position;
	}
	/// <summary>
	/// Top-center of the build button, in the same scaled GUI coordinates as GetArrowPosition.
	/// </summary>
	public Vector2 GetArrowPositionBuild()
	{
		Vector2 position = Vector2.zero;
		Rect localPos = new Rect(popupLeftPosition + assets.buildingWindowTexture.width - 8 + ((591 - assets.buyButtonTexture.width) / 2), (assets.assetScreenHeight - 414) / 2 + 414 - (assets.buyButtonTexture.height * 0.8f) , assets.buyButtonTexture.width, assets.buyButtonTexture.height);
		position.x += localPos.x + (localPos.width * 0.5f);
		position.y += localPos.y;
		position = Matrix4x4.Scale( new Vector3( deviceScaleRatio, deviceScaleRatio, 1 ) ) * position;
		return position;
	}
	
	/// <summary>
	/// Opens directly on a currency-pack list; GenerateCurrencyList also switches
	/// viewedBuildingType to Ability.
	/// </summary>
	public void OpenCurrencyWindow(ResourceReward.ResourceType type)
	{
		menuState = MenuState.BuildingList;
		GlobalUIManager.someWindowIsOn = true;
		GenerateCurrencyList(type);
	}
	
	/// <summary>
	/// Draws the backdrop, both docks and the title plate. The back and home buttons react only in
	/// TypeList and BuildingList, and only once the tutorial is finished; other states draw them as
	/// plain textures.
	/// </summary>
	private void DrawBackgroundDock()
	{
		GUI.DrawTexture(fullScreenRect, assets.backgroundTexture);
		GUI.DrawTexture(upperDockRect, assets.dockTexture);
		GUI.DrawTexture(lowerDockRect, assets.dockTexture);
		switch (menuState)
		{
		case MenuState.TypeList:
			if (GUI.Button(backButtonRect, assets.backButtonTexture, GUIStyle.none))
			{
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					menuState = MenuState.Closed;
					GlobalUIManager.someWindowIsOn = false;
					if(TutorialAgent.state == TutorialState.SELECT_RESOURCE_BUILDINGS)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_FARM);
					}
					if(TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_CATBASKET);
					}
				}
			}
			if (GUI.Button(homeButtonRect, assets.homeButtonTexture, GUIStyle.none))
			{
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					menuState = MenuState.Closed;
					GlobalUIManager.someWindowIsOn = false;
					if(TutorialAgent.state == TutorialState.SELECT_RESOURCE_BUILDINGS)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_FARM);
					}
					if(TutorialAgent.state == TutorialState.SELECT_UNIT_BUILDINGS)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_CATBASKET);
					}
				}
			}
			break;
		case MenuState.BuildingList:
			if (GUI.Button(backButtonRect, assets.backButtonTexture, GUIStyle.none))
			{
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					// Back from the card row returns to the category list without clearing it;
					// picking a category clears and rebuilds it.
					menuState = MenuState.TypeList;
					if(TutorialAgent.state == TutorialState.SELECT_FARM)
					{
						TutorialAgent.SetState(TutorialState.SELECT_RESOURCE_BUILDINGS);
					}
					else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET)
					{
						TutorialAgent.SetState(TutorialState.SELECT_UNIT_BUILDINGS);
					}
				}
			}
			if (GUI.Button(homeButtonRect, assets.homeButtonTexture, GUIStyle.none))
			{
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					menuState = MenuState.Closed;
					GlobalUIManager.someWindowIsOn = false;
					if(TutorialAgent.state == TutorialState.SELECT_FARM)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_FARM);
					}
					else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET)
					{
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_CATBASKET);
					}
				}
			}
			break;
		default:
			GUI.DrawTexture(backButtonRect, assets.backButtonTexture);
			GUI.DrawTexture(homeButtonRect, assets.homeButtonTexture);
			break;
		}

		GUI.DrawTexture(menuNameRect, assets.titleTexture);
	}
	
	/// <summary>
	/// Both balance icons double as invisible buttons that open the matching currency-pack list.
	/// The premium button is checked first, and premiumChosen stops a second rebuild in the same
	/// event. Clicks count only in TypeList and BuildingList. The amounts are drawn last, on top of
	/// the icons.
	/// </summary>
	private void DrawResources()
	{
		GUI.DrawTexture(currencyRect, assets.coinResourceTexture);
		GUI.DrawTexture(premiumRect, assets.diamondResourceTexture);
		bool premiumChosen = false;
		if (GUI.Button(premiumRect, string.Empty, GUIStyle.none)) 
		{
			if (menuState == MenuState.TypeList || menuState == MenuState.BuildingList)
			{
				buildingButtonList.Clear();
				GenerateCurrencyList(ResourceReward.ResourceType.Premium);
				menuState = MenuState.BuildingList;
				premiumChosen = true;
			}
		}	
		if (!premiumChosen && GUI.Button(currencyRect, string.Empty, GUIStyle.none))
		{
			if (menuState == MenuState.TypeList || menuState == MenuState.BuildingList)
			{
				buildingButtonList.Clear();
				GenerateCurrencyList(ResourceReward.ResourceType.Currency);
				menuState = MenuState.BuildingList;
			}
		}
		UtilityUI.DropShadowLabel(currencyRect, Account.GetResourceAmount(ResourceReward.ResourceType.Currency).ToString(), Color.black, "BuyMenuCurrencyFont");
		UtilityUI.DropShadowLabel(premiumRect, Account.GetResourceAmount(ResourceReward.ResourceType.Premium).ToString(), Color.black, "BuyMenuPremiumFont");
	}
	
	/// <summary>
	/// Picks a currency-pack texture by id for Ability lists, or the building icon by name
	/// otherwise. It places the icon for the list or popup state, and skips drawing when no texture
	/// is found.
	/// </summary>
	private void DrawIcon(int i)
	{
		if (viewedBuildingType == BuildingType.Ability)
		{
			buildingIcon = VillageAssetLinker.GetCurrencyItemTexture(currencyTypeToBuy, buildingButtonList[i].id);
		}
		else
		{
			buildingIcon = VillageAssetLinker.GetVillageIcon(buildingButtonList[i].name);
		}
		if (buildingIcon != null)
		{
			switch (menuState)
			{
				case MenuState.BuildingList:
					GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + ((assets.buildingWindowTexture.width - 232) / 2), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
					break;
				case MenuState.PrepareInfo:
					GUI.DrawTexture(new Rect(buildingInfoCurPosition.x + ((assets.buildingWindowTexture.width - 232) / 2), buildingInfoCurPosition.y + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
					break;
				case MenuState.BuildingInfo:
					GUI.DrawTexture(new Rect(buildingInfoCurPosition.x + ((assets.buildingWindowTexture.width - 232) / 2), buildingInfoCurPosition.y + ((assets.buildingWindowTexture.height - 232) / 2), 232, 232), buildingIcon);
					break;
			}
		}
	}
	
	/// <summary>
	/// Turns the card's build seconds into a label such as "1H 2M 5s" for 3725 s, "45s" for 45 s or
	/// "1H 5s" for 3605 s. Hours are total hours, so they can go past 24, and seconds are always
	/// shown.
	/// </summary>
	private void DrawTime(int i)
	{
		// Calculate build time
		current = System.DateTime.UtcNow;
		ready = current.AddSeconds(buildingButtonList[i].buildTime);
		buildTime = ready - current;
		buildTimeString = string.Empty;
		if ((int)buildTime.TotalHours > 0)
		{
			buildTimeString = buildTimeString + (int)buildTime.TotalHours + "H ";
		}
		if (buildTime.Minutes > 0)
		{
			buildTimeString = buildTimeString + buildTime.Minutes + "M ";
		}
		buildTimeString = buildTimeString + buildTime.Seconds + "s";
		// The label shares the status line's position, so it is drawn only when buildingBuildable
		// is still true, and never for decorations or currency packs.
		switch (menuState)
		{
			case MenuState.BuildingList:
				if (buildingBuildable && buildingButtonList[i].buildingType != BuildingType.Decoration && buildingButtonList[i].buildingType != BuildingType.Ability)
				{
					UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), buildTimeString, Color.black, "BuyMenuContentHeader");
				}
				break;
			case MenuState.BuildingInfo:
				if (buildingBuildable && viewedBuildingType != BuildingType.Decoration && buildingButtonList[i].buildingType != BuildingType.Ability)
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), buildTimeString, Color.black, "BuyMenuContentHeader");
				}
				break;
			case MenuState.PrepareInfo:
				if (buildingBuildable && buildingButtonList[i].buildingType != BuildingType.Decoration && buildingButtonList[i].buildingType != BuildingType.Ability)
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x, buildingInfoCurPosition.y + 24 + 310, assets.buildingWindowTexture.width, 38), buildTimeString, Color.black, "BuyMenuContentHeader");
				}
				break;
		}
	}
	
	/// <summary>
	/// In the row, buildings show a half-size coin and their gold cost. Currency packs show their
	/// amount with an icon, drawn twice with a 2-unit half-black shadow, then the price string on
	/// the status line. The popup states place the cost relative to buildingInfoCurPosition and
	/// read buildingToView.
	/// </summary>
	private void DrawCost(int i)
	{
		switch (menuState)
		{
			case MenuState.BuildingList:
				if (viewedBuildingType != BuildingType.Ability)
				{
					GUI.DrawTexture(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 50, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 100, assets.coinTexture.width / 2, assets.coinTexture.height / 2), assets.coinTexture);
					UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 50, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), buildingButtonList[i].cost.ToString(), Color.black, "BuyMenuBuildingCost");
				}
				else if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
				{
					Texture2D premiumIcon = VillageAssetLinker.GetVillageResourceIcon(ResourceReward.ResourceType.Premium);
					GUIContent premiumCost = new GUIContent(BuyableProducts.DiamondProducts[buildingButtonList[i].id].amount.ToString("### ### ###"), premiumIcon);
					
					// The shadow copy is drawn first, 2 units down and right; GUI.color is
					// restored to white before the main copy.
					GUI.color = new Color(0, 0, 0, 0.5f);
					GUI.Label(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 2, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 280 + 2, assets.buildingWindowTexture.width, 32), premiumCost, "BuyMenuCurrencyAmount");
					
					GUI.color = Color.white;					
					GUI.Label(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 280, assets.buildingWindowTexture.width, 32), premiumCost, "BuyMenuCurrencyAmount");
					
					UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), BuyableProducts.DiamondProducts[buildingButtonList[i].id].PriceAndCurrency, Color.black, "BuyMenuCurrencyCost");				
				}
				else if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
				{
					GUIContent currencyCost = new GUIContent(BuyableProducts.GoldProducts[buildingButtonList[i].id].amount.ToString("### ### ###"), assets.coinTexture);
					
					GUI.color = new Color(0, 0, 0, 0.5f);
					GUI.Label(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)) + 2, (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 280 + 2, assets.buildingWindowTexture.width, 32), currencyCost, "BuyMenuCurrencyAmount");
					
					GUI.color = Color.white;
					GUI.Label(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 280, assets.buildingWindowTexture.width, 32), currencyCost, "BuyMenuCurrencyAmount");
					
					UtilityUI.DropShadowLabel(new Rect(contentLocation.x + 20 + (i * (assets.buildingWindowTexture.width + 48)), (assets.centerAreaHeight - assets.buildingWindowTexture.height) / 2 + 24 + 310, assets.buildingWindowTexture.width, 38), BuyableProducts.GoldProducts[buildingButtonList[i].id].PriceAndCurrency, Color.black, "BuyMenuCurrencyCost");
				}
				break;
			case MenuState.BuildingInfo:
			case MenuState.PrepareInfo:
				if (viewedBuildingType != BuildingType.Ability)
				{
					GUI.DrawTexture(new Rect(buildingInfoCurPosition.x + 50, buildingInfoCurPosition.y + 100, assets.coinTexture.width / 2, assets.coinTexture.height / 2), assets.coinTexture);
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x + 50, buildingInfoCurPosition.y + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), buildingButtonList[buildingToView].cost.ToString(), Color.black, "BuyMenuBuildingCost");
				}
				else if (currencyTypeToBuy == ResourceReward.ResourceType.Premium)
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x + 50, buildingInfoCurPosition.y + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), BuyableProducts.DiamondProducts[buildingButtonList[buildingToView].id].PriceAndCurrency, Color.black, "BuyMenuBuildingCost");
				}
				else if (currencyTypeToBuy == ResourceReward.ResourceType.Currency)
				{
					UtilityUI.DropShadowLabel(new Rect(buildingInfoCurPosition.x + 50, buildingInfoCurPosition.y + 100, assets.buildingWindowTexture.width - 100, assets.coinTexture.height / 2), BuyableProducts.DiamondProducts[buildingButtonList[buildingToView].id].PriceAndCurrency, Color.black, "BuyMenuBuildingCost");
				}
				break;
		}
	}
	
	/// <summary>
	/// Replaces the list with six fixed cards for the chosen currency, using product indices 0 to 5
	/// as ids, so each product array needs at least six entries. Each card costs 0 and passes the
	/// level and count checks. Any other type leaves the list empty, but the type fields are still
	/// set.
	/// </summary>
	private void GenerateCurrencyList(ResourceReward.ResourceType type)
	{
		buildingButtonList.Clear();
		if (type == ResourceReward.ResourceType.Premium)
		{
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[0].displayName, 
				"Get many diamonds", 
				0, 
				BuildingType.Ability, 
				0, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[1].displayName, 
				"Get many many diamonds", 
				0, 
				BuildingType.Ability, 
				1, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[2].displayName, 
				"Get many many many diamonds", 
				0, 
				BuildingType.Ability, 
				2, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[3].displayName, 
				"Get many diamonds", 
				0, 
				BuildingType.Ability, 
				3, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[4].displayName, 
				"Get many many diamonds", 
				0, 
				BuildingType.Ability, 
				4, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.DiamondProducts[5].displayName, 
				"Get many many many diamonds", 
				0, 
				BuildingType.Ability, 
				5, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
		}
		else if (type == ResourceReward.ResourceType.Currency)
		{
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[0].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				0, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[1].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				1, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[2].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				2, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[3].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				3, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[4].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				4, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
			buildingButtonList.Add(new BuildingBuyMenuButton(BuyableProducts.GoldProducts[5].displayName, 
				"Get much gold", 
				0, 
				BuildingType.Ability, 
				5, 
				true, 
				true, 
				9999, 
				1, 
				1.0f, 
				2.0f, 
				100) );
		}
		// Set last, so headers, icons and costs read the new currency type from the next draw on.
		currencyTypeToBuy = type;
		viewedBuildingType = BuildingType.Ability;
	}
	
	/// <summary>
	/// Closes the menu, then resolves the product by index in the array for the type. An
	/// out-of-range id or another type only closes the menu.
	/// </summary>
	private void BuyInAppProduct(ResourceReward.ResourceType type, int id)
	{
		menuState = MenuState.Closed;
		
		// The first diamond product only gives the variable a value; hasProduct decides whether a
		// purchase starts.
		MicroTransaction product = BuyableProducts.DiamondProducts[0];
		bool hasProduct = false;
		if (type == ResourceReward.ResourceType.Premium)
		{
			if (id >= 0 && id < BuyableProducts.DiamondProducts.Length)
			{
				product = BuyableProducts.DiamondProducts[id];
				hasProduct = true;
			}
		}
		else if (type == ResourceReward.ResourceType.Currency)
		{
			if (id >= 0 && id < BuyableProducts.GoldProducts.Length)
			{
				product = BuyableProducts.GoldProducts[id];
				hasProduct = true;
			}
		}
		if (hasProduct == true)
		{
			// Shows the loading screen and keeps the window flag set while the store purchase
			// runs.
			GlobalUIManager.loadingScreen.display = true;
			GlobalUIManager.someWindowIsOn = true;
			EventManager.Instance.PostEvent("UiOkButton");
			// Stores the amount and price in static fields of the billing plugin class, then
			// starts the purchase with the lower-cased product id and logs the purchase to the
			// analytics agent.
			RRInappBillingPluginKit.currencyAmount = product.amount;
			RRInappBillingPluginKit.currencyType = 4;
			RRInappBillingPluginKit.realMoney = product.Price;
			Debug.Log("productid bought: " + product.productID);
			RRInappBillingPluginKit.BuyProduct(product.productID.ToLower());
			FlurryAgent.Instance.UpdateBuyPremiumEvent(product.Price);
			FlurryAgent.Instance.logPremiumBought(product.amount);
			menuState = MenuState.Closed;
		}
	}
	
	/// <summary>
	/// Usual flow: TypeList → BuildingList → PrepareInfo → BuildingInfo, then UnloadInfo →
	/// BuildingList, or Closed after a buy. Info is a standalone popup closed straight to Closed.
	/// </summary>
	public enum MenuState
	{
		Closed,
		TypeList,
		BuildingList,
		BuildingInfo,
		PrepareInfo,
		UnloadInfo,
		UpgradeMenu,
		Info
	}
}
