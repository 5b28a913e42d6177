/*
 * Runs the village scene: on wake it turns the saved building table into scene objects placed and
 * reserved on the grid, and each frame it saves state, respawns walkers, drives placement mode,
 * handles taps on buildings and steps back through open menus on Escape. OnGUI draws the floating
 * collect texts, the place and cancel buttons beside the selected building, the delete
 * confirmation and the connection alert, then calls ServerCall.SyncServer. Placement works through
 * shared fields: AddBuilding creates an unpaid building in construction mode as moveHouse, the
 * drag code moves it, and PlaceHereButton reserves its squares, records it through
 * Buildings.AddBuilding and charges its cost. moveHouse/moveHouseScript and the constructionMode,
 * movingBuilding, editMode and someHouseSelected flags are set and cleared together by these
 * methods. Store purchase callbacks are subscribed in OnEnable and removed in OnDisable, and each
 * grants currency or reports a transaction to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using UnityEngine;

/// <summary>
/// Unity component that expects scene objects tagged MicroGrid, VillageAssetLinker, QuestSystem and
/// AreYouSureScript, and building objects tagged VillageBuilding; the lookups by those tags throw
/// or log an error when one is missing.
/// </summary>
public class MicroVillageUI : MonoBehaviour {
	
	#region VARIABLES
	
	/// <summary>
	/// Read once in Awake to start the analytics session, so assigning it afterwards has no effect
	/// until the next Awake.
	/// </summary>
	public static string flurryApiKey = "YOUR_FLURRY_API_KEY";
	public Texture2D backgroundOpaqueTexture;	
	public Texture2D noConnectionOrc;	
	/// <summary>
	/// Built lazily in OnGUI as a 1x1 opaque black texture and stretched over the whole screen
	/// behind the connection alert.
	/// </summary>
	private Texture2D connectionAlertBackground;
	/// <summary>
	/// Found by tag in Awake before any buildings load, because LoadBuildings converts grid
	/// coordinates through it and reserves each building's squares on it.
	/// </summary>
	public MicroTestGrid testGrid;
	/// <summary>
	/// While true, Update forces constructionMode and someHouseSelected on every frame; AddBuilding
	/// sets it and placing, cancelling or deleting clears it.
	/// </summary>
	public bool editMode;
	/// <summary>
	/// Together with the editor platforms, decides whether DrawVillageMenu draws the admin buttons.
	/// </summary>
	private bool AdminMenuEnabledInMobile = false;
	
	/// <summary>
	/// True while the selected building follows the pointer; UpdateHouseClickMove sets it when a
	/// press lands on the building and Update clears it on release.
	/// </summary>
	public bool movingBuilding;
	public bool constructionMode;
	/// <summary>
	/// Set when AddBuilding is called while another building is still being placed;
	/// DrawCannotBuildMessage shows the warning until it is clicked away.
	/// </summary>
	private bool showCannotBuildWarning = false;
	public bool someHouseSelected;
	
	/// <summary>
	/// Static, so it keeps counting Awake calls across scene reloads within one run of the app.
	/// </summary>
	public static int timesRunned;
	
	public Material validMaterial;
	public Material invalidMaterial;
	
	/// <summary>
	/// Every building object created here, from the saved table or from AddBuilding;
	/// CheckForInfoWindowClick raycasts against these in list order and SelectClickedBuilding
	/// searches it by grid square.
	/// </summary>
	public List<GameObject> houses = new List<GameObject>();
	
	public HouseScript cameraCenterHouse;
	/// <summary>
	/// droppingPoint receives the world position of the last pointer hit through the out parameter
	/// of testGrid.GetWorldPosition.
	/// </summary>
	[HideInInspector]
	public Vector3 droppingPoint;
	private VillageAssetLinker villageAssetLinkerSource;
	/// <summary>
	/// Finds the linker by tag on first use and caches it; if the tag or the component is missing
	/// it logs an error and returns null, and the search is repeated on the next access because the
	/// cache stays empty.
	/// </summary>
	public VillageAssetLinker villageAssetLinker {
		get {
			if(villageAssetLinkerSource) {
				return villageAssetLinkerSource;
			}
			GameObject linkerObject = GameObject.FindGameObjectWithTag("VillageAssetLinker");
			if(!linkerObject) {
				Debug.LogError("Cant find village asset linker");
			}
			else {
				villageAssetLinkerSource = linkerObject.GetComponent<VillageAssetLinker>();
				if(!villageAssetLinkerSource) {
					Debug.LogError("The object with the tag VillageAssetLinker doesn't have the script attached");
				}
				else {
					return villageAssetLinkerSource;
				}
			}
			return null;
		}
	}
	
	/// <summary>
	/// Fallback prefab used when no asset matches a building; it always gets a three-square
	/// L-shaped footprint.
	/// </summary>
	public GameObject droppableHouse;
	/// <summary>
	/// The building currently selected, being dragged or waiting for placement; placement,
	/// rotation, deletion and Escape handling all act on it through moveHouseScript.
	/// </summary>
	public GameObject moveHouse;
	public GameObject constructionSitePrefab;
	
	public GameObject catPrefab;
	public GameObject dogPrefab;
	public GameObject bearPrefab;
	/// <summary>
	/// Walker instances are spawned by ManageWalkers once the matching flag is set, and spawned
	/// again whenever the instance has become null.
	/// </summary>
	GameObject cat;
	GameObject dog;
	GameObject bear;
	bool catExists = false;
	bool dogExists = false;
	bool bearExists = false;
	
	public GameObject dogConstruction;
	public GameObject bearConstruction;
	
	public HouseScript moveHouseScript;
	
	/// <summary>
	/// Screen rectangle of the GUI group holding the place and cancel buttons; it is moved above
	/// the selected building by UpdateBuildingOptionsPosition and HitsBuildingOptionRectangle tests
	/// presses against it.
	/// </summary>
	public Rect buildingOptionsRectangle;
	public Rect placeBuildingRectangle;
	/// <summary>
	/// Set up in Start; the cancel rectangle is copied from the rotate rectangle, so the cancel
	/// button sits in that slot.
	/// </summary>
	Rect rotateBuildingRectangle;
	Rect cancelBuildingRectangle;	
	public GUISkin skin;
	
	/// <summary>
	/// showMenu is the toggle target and menuPos the current panel height, which DrawVillageMenu
	/// moves 20 pixels per call toward open or closed.
	/// </summary>
	bool showMenu = false;
	int menuPos;
	
	/// <summary>
	/// While true, OnGUI watches the yes/no dialog in state 0 and performs the building removal
	/// when yes is answered.
	/// </summary>
	public bool waitingDeleteAnswer = false;
	
	public bool everythingLoaded = false;
	
	/// <summary>
	/// Pointer position in GUI coordinates, with the origin at the top left, refreshed in Update
	/// and compared with buildingOptionsRectangle.
	/// </summary>
	public Vector3 mousePosition;
	/// <summary>
	/// Copied into GlobalUIManager.inConstruction on every loaded frame.
	/// </summary>
	public bool houseInconstruction = false;
	
	/// <summary>
	/// Tap detection state for IsTap: press time, press area and the longest press in seconds that
	/// still counts as a tap.
	/// </summary>
	float tapStart = 0f;
	/// <summary>
	/// IsTap overwrites this with 30 on every press, so other values only matter before the first
	/// press.
	/// </summary>
	public int tapRadius = 3;
	float tapThreshold = 0.25f;
	
	public DateTime startTime;
	
	/// <summary>
	/// Pop animation state: Update scales houseScriptInAnimation while playHousePOP is set,
	/// advancing animationTime.
	/// </summary>
	bool playHousePOP = false;
	HouseScript houseScriptInAnimation;
	float animationTime=0f;
	
	Vector2 pressedMousePosition;
	
	/// <summary>
	/// Floating collect labels; OnGUI draws each above its house and removes it once its timer
	/// finishes a half sine period.
	/// </summary>
	public List<CollectAnimationElement> collectAnimations = new List<CollectAnimationElement>();
	
	public QuestSystem questSystem;
	public BuildingMenuScript buildingMenuScript;
	
	/// <summary>
	/// Copied from GlobalUIManager.someWindowIsOn at the start of every Update.
	/// </summary>
	public bool deleteThisTest = false;
	
	public static int loadingProgress;
	
	#endregion
	
	
	#region STANDARD UNITY METHODS
	
	/// <summary>
	/// Order matters: the GUI scale is initialised with the screen size and the grid is found
	/// before LoadEverything, since loading places buildings through testGrid; pending local
	/// notifications are cancelled, and the pause and quit handlers create them again.
	/// </summary>
	void Awake() {
		FlurryAgent.Instance.onStartSession(flurryApiKey);
		
		GUIScaleHelper.Initialize(new Vector2(Screen.width, Screen.height));
		
		// Throws if no object carries the MicroGrid tag, before anything is loaded.
		testGrid = GameObject.FindGameObjectWithTag("MicroGrid").GetComponent<MicroTestGrid>();
		
		// LOAD DATA
		LoadEverything();		
		
		timesRunned++;
		Debug.Log("Times MicroVillageUI runned: "+timesRunned);
		
		EtceteraTwoBinding.cancelAllLocalNotifications();
	}
	
	/// <summary>
	/// Resuming notifies the attribution agent, pausing creates notifications; either way the
	/// server is synced at once.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(!paused) {
			Fiksu.Instance.resume();
		}
		else {
			Notifications.Create();
		}
		Debug.Log("OnApplicationPause");
		ServerCall.SyncServerNow();
	}
	
	void OnApplicationFocus() {
	}
	
	/// <summary>
	/// Quitting stops analytics, creates notifications and syncs the server, the same path a pause
	/// takes.
	/// </summary>
	void OnApplicationQuit() {
		GoogleAnalyticsAgent.Instance.Stop();
		Notifications.Create();
		Debug.Log("OnApplicationQuit");
		ServerCall.SyncServerNow();
	}
	
	/// <summary>
	/// Guarded by everythingLoaded so repeated calls load nothing twice; army data is loaded before
	/// the buildings because LoadBuildings reads and trims unit counts per building.
	/// </summary>
	public void LoadEverything() {
		if(!everythingLoaded) {
			Debug.Log("- - - LoadEverything - - -");
			PlayerArmyInformation.LoadData();	// Load the player resources for the armyAssets in the shop
			GUIElementLoader.LoadData();		// Load the textures for the GUI but don't draw them
			RoadHandler.CheckRoadTypes(this);
			
			LoadBuildings();
			
			everythingLoaded = true;
		}
	}
	
	void LoadBuildings() {
		// When the table is null nothing is created and houses stays empty, but everythingLoaded
		// is still set by the caller.
		ReadOnlyCollection<ServerBuildingEntry> buildings = Buildings.BuildingTable;
		if(buildings != null) {
			foreach(var bui in buildings) {
				// Entries without a name are repaired in the table first; the prefab lookup below
				// still uses the entry's buildingName.
				if(bui.buildingName == null) {
					Buildings.FixName(bui.id);
				}
				
				GameObject newHouse;
				List<Vector2> squares = new List<Vector2>();
				HouseScript newHouseScr;
								
				// Prefab choice falls through three steps: asset by building name, then asset by
				// type and ID, then droppableHouse with a fixed footprint.
				if(villageAssetLinker.GetVillagePrefabAsset(bui.buildingName) != null) {
					newHouse = (GameObject)Instantiate(villageAssetLinker.GetVillagePrefabAsset(bui.buildingName).prefab);
					newHouseScr = newHouse.GetComponent<HouseScript>();
					if((BuildingType)bui.buildingType == BuildingType.Resource) {
						newHouseScr.InitializeSquares(ResourceBuildings.GetBuildingInformation((int)bui.buildingID).buildingForm, bui.buildingID);
					}
					else if((BuildingType)bui.buildingType == BuildingType.Unit) {
						newHouseScr.InitializeSquares(UnitBuildings.GetBuildingInformation((int)bui.buildingID).buildingForm, bui.buildingID);
					}
					else if((BuildingType)bui.buildingType == BuildingType.Decoration) {
						newHouseScr.InitializeSquares(Decorations.GetDecorationInformation((int)bui.buildingID).buildingForm, bui.buildingID);
					}
					else {
						// Types other than Resource, Unit and Decoration only log, leaving the
						// footprint uninitialised.
						Debug.Log("I'm not ready yet");
					}
				}
				else if(villageAssetLinker.GetVillagePrefabAsset((BuildingType)bui.buildingType,(int)bui.buildingID) != null) {
					// In this branch unit buildings also have their army count trimmed to the
					// maxUnits from GetStatistics(buildingID, 1); for example 12 units against a
					// maximum of 10 calls AddUnits with -2.
					newHouse = (GameObject)Instantiate(villageAssetLinker.GetVillagePrefabAsset((BuildingType)bui.buildingType,(int)bui.buildingID).prefab);
					newHouseScr = newHouse.GetComponent<HouseScript>();
					if((BuildingType)bui.buildingType == BuildingType.Resource) {
						newHouseScr.InitializeSquares(ResourceBuildings.GetBuildingInformation((int)bui.buildingID).buildingForm, bui.buildingID);
					}
					else if((BuildingType)bui.buildingType == BuildingType.Unit) {
						newHouseScr.InitializeSquares(UnitBuildings.GetBuildingInformation((int)bui.buildingID).buildingForm, bui.buildingID);
						int unitsInArmy = PlayerArmyInformation.GetUnitsInBuilding((int)newHouseScr.buildingID);
						int maxUnitsForThisBuilding = UnitBuildings.GetStatistics(newHouseScr.buildingID, 1).maxUnits;
						if(unitsInArmy > maxUnitsForThisBuilding) {
							PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation((int)newHouseScr.buildingID).unitID, (int)newHouseScr.buildingID, -(unitsInArmy-maxUnitsForThisBuilding));
						}
					}
					else if((BuildingType)bui.buildingType == BuildingType.Decoration) {
						newHouseScr.InitializeSquares(Decorations.GetDecorationInformation((int)bui.buildingID).buildingForm, bui.buildingID);
					}
					else {
						Debug.Log("I'm not ready yet");
					}
				}
				else {
					// Fallback footprint squares are (0,0), (-1,0) and (0,-1), relative to the
					// building's grid position.
					newHouse = (GameObject)Instantiate(droppableHouse);
					newHouseScr = newHouse.GetComponent<HouseScript>();
					squares.Add(new Vector2(0,0));
					squares.Add(new Vector2(-1,0));
					squares.Add(new Vector2(0,-1));
					newHouseScr.InitializeSquares(squares, bui.buildingID);
				}
				
				// The position is zeroed before rotating and then snapped to the grid cell
				// computed from the saved location.
				newHouse.transform.position = new Vector3(0,0,0);
				
				newHouseScr.ID = bui.id;
				
				// SET THE STANDARD THINGS BASED ON THE DATA FROM MYSQL TABLE house
				newHouse.transform.Rotate(0,45*bui.rotation,0);
				newHouseScr.SetGridPosition(new Vector2(bui.locationx,bui.locationy));
				newHouse.transform.position = testGrid.GridToWorld((int)newHouseScr.GetPosition().x, (int)newHouseScr.GetPosition().y);
				
				newHouseScr.level = bui.buildingLevel;
				newHouseScr.type = (BuildingType)bui.buildingType;
				newHouseScr.state = (BuildingState)bui.state;
				// HouseScript is a Component, so assigning name renames the GameObject;
				// GetSpawnHouse later matches walkers to their home by this name.
				newHouseScr.name = bui.buildingName;
				
				// Unit ID 1 sets the cat walker flag, 2 and 5 set the dog and bear flags and their
				// seen flags, 6 only sets its seen flag; PlaceHereButton applies the same mapping
				// to new buildings.
				if(newHouseScr.type == BuildingType.Unit)
				{
					if(UnitBuildings.GetBuildingInformation((int)newHouseScr.buildingID).unitID == 1)
					{
						catExists = true;
					}
					if(UnitBuildings.GetBuildingInformation((int)newHouseScr.buildingID).unitID == 2)
					{
						Account.DogSeen = true;
						dogExists = true;
					}
					if(UnitBuildings.GetBuildingInformation((int)newHouseScr.buildingID).unitID == 5)
					{
						Account.BearSeen = true;
						bearExists = true;
					}
					if(UnitBuildings.GetBuildingInformation((int)newHouseScr.buildingID).unitID == 6)
					{
						Account.TurtleSeen = true;
					}
				}
				
				// NOW THE ADDITIONAL THINGS
				if((BuildingState)bui.state == BuildingState.InConstruction) {
					// A building saved mid-construction gets its construction site and both
					// particles rebuilt and stored on the house, so the objects can be destroyed
					// when construction completes.
					houseInconstruction = true;
					newHouseScr.inConstruction = true;
					newHouseScr.state = BuildingState.InConstruction;
					GameObject constructionSite = (GameObject)Instantiate(constructionSitePrefab, newHouseScr.worldCenterPos, Quaternion.identity);
					constructionSite = GetScaledConstructionSite(constructionSite, newHouseScr.type, (int)newHouseScr.buildingID);
					newHouseScr.destroyThisConstructionSiteWhenBuildingIsReady = constructionSite;					
					newHouseScr.destroyThisParticleWhenBuildingIsReady = (GameObject)Instantiate(VillageAssetLinker.GetVillageParticle("buildParticle"), 
						newHouseScr.worldCenterPos, Quaternion.identity);
					newHouseScr.destroyThisParticleTooWhenBuildingIsReady = (GameObject)Instantiate(VillageAssetLinker.GetVillageParticle("damageParticle"), 
					 	newHouseScr.worldCenterPos, Quaternion.identity);
				}
				
				houses.Add(newHouse);
				// Reserving the loaded footprint keeps later placements from overlapping it.
				testGrid.ReserveSquares(newHouseScr.worldPositionSquares);
			}
		}
	}
	
	/// <summary>
	/// Adjusts the first child of a construction site for unit buildings with buildingID 2 or 4 and
	/// returns the same object; any other building is returned unchanged. Translate moves the child
	/// in its own local space.
	/// </summary>
	public GameObject GetScaledConstructionSite(GameObject objectToScale, BuildingType type, int buildingID) {
		if(type == BuildingType.Unit && buildingID == 2) {
			objectToScale.transform.GetChild(0).Translate(new Vector3(-0.5f, 0f, 0f));
			objectToScale.transform.GetChild(0).localScale = new Vector3(3.9f, 2.6f, 2.5f);
		}
		if(type == BuildingType.Unit && buildingID == 4) {
			objectToScale.transform.GetChild(0).Translate(new Vector3(-0.5f, 0.5f,0f));
			objectToScale.transform.GetChild(0).localScale = new Vector3(3.7f, 3.7f, 3.7f);
		}
		return objectToScale;
	}
	
	void OnEnable() {
		// Subscriptions are paired with the removals in OnDisable, so store callbacks never reach
		// a disabled component.
		RRInappBillingCallback.purchaseSuccessful += purchaseSuccessful;
		RRInappBillingCallback.purchaseCancelled += purchaseCancelled;
		RRInappBillingCallback.purchaseFailed += purchaseFailed;
		RRInappBillingCallback.purchaseOrderReady += purchaseOrderReady;
		Debug.Log("in app billing delegates enabled");
	}
	
	void OnDisable() {
		RRInappBillingCallback.purchaseSuccessful -= purchaseSuccessful;
		RRInappBillingCallback.purchaseCancelled -= purchaseCancelled;
		RRInappBillingCallback.purchaseFailed -= purchaseFailed;
		RRInappBillingCallback.purchaseOrderReady -= purchaseOrderReady;
		Debug.Log("in app billing delegates disabled");
	}
	
	#region Payment stuff
	/// <summary>
	/// iOS purchase completion: clears the loading screen and window flag, shows the quest system
	/// again, then grants gold or diamonds for the product and reports the receipt as Base64 with
	/// the price in hundredths (2.5 becomes 250, with the cast dropping any fraction). The grant
	/// branch runs unless the genuineness check is available and reports false.
	/// </summary>
	private void ios_PaymentEvent_Complete( string _ProductID, byte[] _Receipt ) {
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
		// Show the Receipt for Testing
        Debug.Log("ios_payment_complete: " + _ProductID + " " + bytesToString(_Receipt));
		bool jailBroken = true;
		if(iPhoneUtils.isApplicationGenuineAvailable && !iPhoneUtils.isApplicationGenuine) jailBroken = false;
		if(jailBroken) {
					MicroTransaction bought = BuyableProducts.GetProduct(_ProductID);
					if(bought.type == MicroTransactionType.Gold) {
						Account.AddResource(ResourceReward.ResourceType.Currency, bought.amount);
					}
					else if(bought.type == MicroTransactionType.Diamonds) {
						Account.AddResource(ResourceReward.ResourceType.Premium, bought.amount);
					}
					ServerCall.CheckIOSTransaction(0,(int)(RRInappBillingPluginKit.realMoney*100),RRInappBillingPluginKit.currencyType,RRInappBillingPluginKit.currencyAmount, 
													System.Convert.ToBase64String(_Receipt), System.String.Empty);
					ServerCall.SyncServerNow();
					Fiksu.Instance.purchaseEvent(RRInappBillingPluginKit.realMoney);
					GlobalUIManager.areYouSureScript.Activate("Purchase succesful ", 3, true);
		}
		else {
			GlobalUIManager.areYouSureScript.Activate("Purchase unsuccesful :(", 3, true);
		}
    }
	private void ios_PaymentEvent_Failed(string _ProductID, string _Description) {
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GlobalUIManager.areYouSureScript.Activate("Purchase failed", 3, true);
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
        Debug.Log("ios_payment_failed: " + _Description);
    }
    private void ios_PaymentEvent_Canceled(string _ProductID, string _Description) {
		GlobalUIManager.areYouSureScript.Activate("Purchase canceled", 3, true);
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
        Debug.Log("ios_payment_canceled: " + _Description);
    }
    
	/// <summary>
	/// Copies store prices onto the matching products; a null array changes nothing and IDs unknown
	/// to BuyableProducts are skipped.
	/// </summary>
	private void ios_PaymentEvent_Products( Product[] _Products ) {
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
        if( _Products != null ) {
			foreach( var product in _Products ) {
				MicroTransaction p = BuyableProducts.GetProduct(product.ID);
				if(p != null) p.Price = (float)product.Price;
			}
		}
        Debug.Log("ios_payment_products");
    }
	#endregion
	
	#region AIO Payment stuff
	/// <summary>
	/// Grants the product's amount as currency or premium; other product types grant nothing, and
	/// the server is synced either way.
	/// </summary>
	void purchaseSuccessful(string productIdentifier) {
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
        Debug.Log("purchaseReady: " + productIdentifier);
		
		MicroTransaction bought = BuyableProducts.GetProduct(productIdentifier);
		
		if(bought.type == MicroTransactionType.Gold) {
			Account.AddResource(ResourceReward.ResourceType.Currency, bought.amount);
		}
		else if(bought.type == MicroTransactionType.Diamonds) {
			Account.AddResource(ResourceReward.ResourceType.Premium, bought.amount);
		}
		ServerCall.SyncServerNow();
    }
	void purchaseCancelled(string error) {
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
	}
	void purchaseFailed(string error) {
		Debug.Log("purchaseFailed: " + error);
		GlobalUIManager.loadingScreen.display = false;
		GlobalUIManager.someWindowIsOn = false;
		GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
	}
	/// <summary>
	/// The order string must hold at least three semicolon-separated fields, field 1 being used as
	/// the etag and field 2 as the time; with fewer fields Split indexing throws before the
	/// purchase event or the transaction check is sent.
	/// </summary>
	void purchaseOrderReady(string orderId) {
        Debug.Log("orderReady: " + orderId);
		string etag = orderId.Split(';')[1];
		string time = orderId.Split(';')[2];
		Fiksu.Instance.purchaseEvent(RRInappBillingPluginKit.realMoney);
		ServerCall.CheckTransaction(0,(int)(RRInappBillingPluginKit.realMoney*100),RRInappBillingPluginKit.currencyType,RRInappBillingPluginKit.currencyAmount, etag, time);
	}
	#endregion
	
	/// <summary>
	/// Called every Update: each walker whose building exists is created when its instance is null,
	/// either never spawned or destroyed, and placed at the center of its home building.
	/// </summary>
	void ManageWalkers() {
		if(catExists && cat == null) {
			cat = (GameObject)Instantiate(catPrefab);
			cat.transform.position = GetSpawnHouse(BuildingType.Unit, "Cat Basket");
		}
		if(dogExists && dog == null) {
			dog = (GameObject)Instantiate(dogPrefab);
			dog.transform.position = GetSpawnHouse(BuildingType.Unit, "Dog House");
		}
		if(bearExists && bear == null) {
			bear = (GameObject)Instantiate(bearPrefab);
			bear.transform.position = GetSpawnHouse(BuildingType.Unit, "Bear Cave");
		}
	}
	
	/**
	 * Find vector3 of spawn house
	 * @param type BuildingType of the house
	 * @return Vector3 position
	 */
	public Vector3 GetSpawnHouse(BuildingType type, string name) { 
		// Returns the center of the first tagged building whose type and GameObject name match, or
		// the world origin when none does.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("VillageBuilding")) {
			HouseScript hs = go.GetComponent<HouseScript>();
			if(hs != null && hs.type == type && hs.name==name) {
				return hs.worldCenterPos;
			}
		}
		
		Debug.Log("House not found");
		return new Vector3(0f, 0f, 0f);
	}
	
	/// <summary>
	/// Maps each byte to the one character with that code, so byte 65 becomes "A"; the result grows
	/// by string concatenation, one byte at a time.
	/// </summary>
	public static string bytesToString (byte[] bytesToConvert) {
		
    	string stringToReturn = "";
    	
    	foreach(var bytee in bytesToConvert)
    		stringToReturn += (char.ConvertFromUtf32(bytee));
    	
    	return stringToReturn;
	}
	
	#endregion

	
	/// <summary>
	/// Runs after Awake: caches the quest system and dialog, starts billing support and lays out
	/// the placement buttons, then in an unfinished tutorial fills training buildings with units
	/// before reporting the army size to the quest system.
	/// </summary>
	void Start () {
		questSystem = GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>();
		
		FlurryAgent.Instance.logDeviceSpecs();
		GlobalUIManager.areYouSureScript = GameObject.FindGameObjectWithTag("AreYouSureScript").GetComponent<AreYouSureScript>();
		
		RRInappBillingPluginKit.InitInAppBillingSupport();
		FlurryAgent.Instance.resetTimer();
		// Layout is given for a 1024-pixel-wide screen and scaled down on narrower ones.
		buildingOptionsRectangle = new Rect(300,100,200,100);
		placeBuildingRectangle = new Rect(10,10,80,80);
		rotateBuildingRectangle = new Rect(110,10,80,80);
		if(Screen.width < 1000) {
			// For an 800-pixel screen the factor is 0.78125, so placeBuildingRectangle becomes
			// (7.8125, 7.8125, 62.5, 62.5).
			float scaler = (float)Screen.width / 1024;
			buildingOptionsRectangle = new Rect(300*scaler,100*scaler,200*scaler,100*scaler);
			placeBuildingRectangle = new Rect(10*scaler,10*scaler,80*scaler,80*scaler);
			rotateBuildingRectangle = new Rect(110*scaler,10*scaler,80*scaler,80*scaler);
		}
		// The cancel button reuses the rotate slot and is not scaled separately.
		cancelBuildingRectangle = rotateBuildingRectangle;
		
		// Top-up depends on the saved tutorial step: the first-combat steps fill every unit
		// building with buildingID 1 up to its maximum, the second-combat steps fill buildingID 1
		// and 2 buildings; a maximum of 10 with 4 present adds 6.
		if(TutorialAgent.state != TutorialState.TUTORIAL_FINISHED) {
			Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CHECKING ADD UNITS");
			Debug.Log(">>>>>>>>>>>>>>>>>>>>> " + TutorialAgent.save.lastState.ToString());
			if((TutorialAgent.save.lastState == TutorialState.SELECT_MAP || TutorialAgent.save.lastState == TutorialState.WAIT_COMBAT_TO_END ||
				TutorialAgent.save.lastState == TutorialState.START_WAVE_FOR_FIRST || TutorialAgent.save.lastState == TutorialState.BUY_CATS_FOR_FIRST)) {
				// Add cats
				Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> ADDING FOR FIRST");
				foreach(GameObject go in GameObject.FindGameObjectsWithTag("VillageBuilding")) {
					HouseScript hs = go.GetComponent<HouseScript>();
					if(hs.type == BuildingType.Unit && hs.buildingID == 1) {
						int unitsInBuilding = PlayerArmyInformation.GetUnitsInBuilding((int)hs.ID);
						if(unitsInBuilding < UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits) {
							PlayerArmyInformation.AddUnits(1, (int)hs.ID, UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits-unitsInBuilding);
							PlayerArmyInformation.CheckQuestUnitStuff(1);
						}
					}
				}
			}
			else if(TutorialAgent.save.lastState == TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT || 
					TutorialAgent.save.lastState == TutorialState.WAIT_SECOND_COMBAT_TO_END  || 
					TutorialAgent.save.lastState == TutorialState.BUY_HOUNDS_FOR_SECOND     || 
					TutorialAgent.save.lastState == TutorialState.BUY_CATS_FOR_SECOND      || 
					TutorialAgent.save.lastState == TutorialState.START_WAVE_FOR_SECOND) {
				// Add cats and dogs
				Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> ADDING FOR SECOND");
				foreach(GameObject go in GameObject.FindGameObjectsWithTag("VillageBuilding")) {
					HouseScript hs = go.GetComponent<HouseScript>();
					if(hs.type == BuildingType.Unit && hs.buildingID == 1) {
						int unitsInBuilding = PlayerArmyInformation.GetUnitsInBuilding((int)hs.ID);
						if(unitsInBuilding < UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits) {
							Debug.Log("CATS ADDED");
							PlayerArmyInformation.AddUnits(1, (int)hs.ID, UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits-unitsInBuilding);
							PlayerArmyInformation.CheckQuestUnitStuff(1);
						}
					}
					else if(hs.type == BuildingType.Unit && hs.buildingID == 2) {
						int unitsInBuilding = PlayerArmyInformation.GetUnitsInBuilding((int)hs.ID);
						if(unitsInBuilding < UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits) {
							Debug.Log("DOGS ADDED");
							PlayerArmyInformation.AddUnits(2, (int)hs.ID, UnitBuildings.GetStatistics(hs.buildingID, 1).maxUnits-unitsInBuilding);
							PlayerArmyInformation.CheckQuestUnitStuff(2);
						}
					}
				}
			}
		}
		
		// Checking how many walkers in game
		QuestComInterface.SendEvent(QuestComInterface.GameEvent.ARMY_SIZE, PlayerArmyInformation.GetArmySize());
	}
	
	/// <summary>
	/// Called on every Update, so buildings, account and army data are saved once per frame.
	/// </summary>
	void SaveAll() {
		Buildings.Save();
		Account.Save();
		PlayerArmyInformation.Save();
	}
		
	/// <summary>
	/// Per-frame order: save, respawn walkers, drop a selection that left the view, check for a
	/// level-up, then input handling once loading finished, and finally the pop animation, which
	/// runs regardless of loading.
	/// </summary>
	void Update () {
		SaveAll();
		ManageWalkers();
		DeselectBuilding();
		deleteThisTest = GlobalUIManager.someWindowIsOn;
		
		UpdatePlayerLevel();
	
		if(everythingLoaded) {
			GlobalUIManager.SetReferences();
			
			GlobalUIManager.inConstruction = houseInconstruction;
			
			// Input y counts from the bottom, so it is flipped to GUI space: on a 768-pixel screen
			// an input y of 700 becomes 68.
			mousePosition.x = Input.mousePosition.x;
			mousePosition.y = Screen.height-Input.mousePosition.y;
			
			if(constructionMode) {
				// Multi-touch frames skip dragging so a pinch does not drag the building.
				if (Input.touches.Length <= 1) {
					UpdateBuildingMoving();
				}
				
				// Releasing ends the drag and moves the option buttons back above the building's
				// new center.
				if((Input.GetButtonUp("Fire1")) && movingBuilding) {
					movingBuilding = false;
					UpdateBuildingOptionsPosition(moveHouseScript.worldCenterPos);
				}
				UpdateHouseClickMove();
				
			}
			
			// With no moveHouse the window flag and dragging are forced on; with one, the window
			// flag is cleared so the placement buttons accept input.
			if(editMode) {
				if(moveHouse != null) {
					GlobalUIManager.someWindowIsOn = false;
					someHouseSelected = true;
					constructionMode = true;
				}
				else {
					GlobalUIManager.someWindowIsOn = true;
					someHouseSelected = true;
					constructionMode = true;
					movingBuilding = true;
				}
			}
			else {
				// Taps on buildings are checked only outside edit mode and only while every window
				// is closed.
				if(GlobalUIManager.AreWindowsClosed()) {
					if (Input.touches.Length <= 1) {
						CheckForInfoWindowClick();
					}
				}
			}
			
			// Dialog state 1 is the quit prompt opened by Escape below; a yes ends the analytics
			// sessions and quits.
			if(GlobalUIManager.areYouSureScript.state == 1 && GlobalUIManager.areYouSureScript.yesAnswered) {
				FlurryAgent.Instance.onEndSession();
				GoogleAnalyticsAgent.Instance.Stop();
            	Application.Quit();
            	Debug.Log("exit pressed");
			}
			
			// Escape is ignored during the tutorial; in edit mode it puts the building back at its
			// old grid position and runs the normal placement path.
			if(Input.GetKeyDown(KeyCode.Escape) && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
				Debug.Log("Escape");
				if(editMode) {
					Debug.Log("YAY"+moveHouseScript);
					moveHouseScript.SetGridPosition(moveHouseScript.oldGridPosition);
					PlaceHereButton();
				}
				else if(!GlobalUIManager.someWindowIsOn && GlobalUIManager.actionBarScript.selectedHouseScript == null) {
					if(GlobalUIManager.areYouSureScript.display == true)
						GlobalUIManager.areYouSureScript.display = false;
					else if(GlobalUIManager.buyCoins.display == true)
						{ GlobalUIManager.buyCoins.display = false; GlobalUIManager.buyPremiumOn = false; }
					else if(GlobalUIManager.buyPremiumScript.display == true)
						{ GlobalUIManager.buyPremiumScript.display = false; GlobalUIManager.buyPremiumOn = false; }
					else if(GlobalUIManager.currencyConverter.display == true) {
						GlobalUIManager.currencyConverter.display = false; GlobalUIManager.currencyConverterOn = false; GlobalUIManager.infoWindowOn = false;}
					else if(GlobalUIManager.finishNow.display == true)
						GlobalUIManager.finishNow.display = false;
					else
						GlobalUIManager.areYouSureScript.Activate("Really want to quit?", 1, false);
				}

	            else if(!GlobalUIManager.someWindowIsOn) {
					// A selection without a window: the buy menu's info view closes first,
					// otherwise the action bar returns to neutral.
					if(GlobalUIManager.buildingBuyMenu.menuState == BuildingBuyMenu.MenuState.Info) {
						GlobalUIManager.buildingBuyMenu.menuState = BuildingBuyMenu.MenuState.Closed;
					}
					else {
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
	            }
	            else if(GlobalUIManager.buildingBuyMenu.menuState == BuildingBuyMenu.MenuState.BuildingInfo) {
					// With a window open, Escape steps the buy menu back one level: building info
					// unloads, building list to type list, and type list or upgrade menu closes.
					GlobalUIManager.buildingBuyMenu.menuState = BuildingBuyMenu.MenuState.UnloadInfo;
	            }
	            else if(GlobalUIManager.buildingBuyMenu.menuState == BuildingBuyMenu.MenuState.BuildingList) {
					GlobalUIManager.buildingBuyMenu.menuState = BuildingBuyMenu.MenuState.TypeList;
	            }
	            else if(GlobalUIManager.buildingBuyMenu.menuState == BuildingBuyMenu.MenuState.TypeList) {
					GlobalUIManager.buildingBuyMenu.menuState = BuildingBuyMenu.MenuState.Closed;
					GlobalUIManager.someWindowIsOn = false;
	            }
	            else if(GlobalUIManager.buildingBuyMenu.menuState == BuildingBuyMenu.MenuState.UpgradeMenu) {
					GlobalUIManager.buildingBuyMenu.menuState = BuildingBuyMenu.MenuState.Closed;
	            }
			} // IF ESCAPE DOWN
			
		} // IF EV LOADED
		if(playHousePOP && houseScriptInAnimation != null && houseScriptInAnimation.gameObject != null) {
			// Phase grows 15 radians per second; scale is 1 + 0.25·sin(phase), peaking at 1.25 and
			// ending when sin first reaches 0, after about π/15 ≈ 0.21 seconds.
			animationTime += Time.deltaTime*15;
			float scaler = 1+Mathf.Sin(animationTime)*0.25f;
			houseScriptInAnimation.transform.localScale = Vector3.one*scaler;
			if(Mathf.Sin(animationTime) <= 0) {
				houseScriptInAnimation.transform.localScale = Vector3.one;
				playHousePOP = false;
				animationTime = 0;
			}
		}
	}
	
	void DeselectBuilding()
	{
		// Runs only after the tutorial; earlier, the selected house can become null while other
		// classes still use it.
		if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)	// There's too many errors caused by this when in tutorial mode (selectedHouseScript becomes null at some point and throws errors in some other classes)
		{
			// The same 1.5-unit margin is applied to both axes.
			float xLimit = 1.5f;
			// See if house is out of the screen and deselect the one selected
			if(GlobalUIManager.actionBarScript != null && GlobalUIManager.actionBarScript.selectedHouseScript != null)
			{
				// Waits while the first action bar button animates, so a bar that is still opening
				// is not closed.
				if(!GlobalUIManager.actionBarScript.buttons[0].currentlyInAnimation && GlobalUIManager.actionBarScript.display)
				{
					// Deselects when the building's center leaves a 1.5-unit square next to the
					// camera target on x or y, comparing world coordinates directly.
					if(GlobalUIManager.actionBarScript.selectedHouseScript.worldCenterPos.x+xLimit < GlobalUIManager.camera.target.x ||
						GlobalUIManager.actionBarScript.selectedHouseScript.worldCenterPos.x > GlobalUIManager.camera.target.x+xLimit||
						GlobalUIManager.actionBarScript.selectedHouseScript.worldCenterPos.y+xLimit < GlobalUIManager.camera.target.y ||
						GlobalUIManager.actionBarScript.selectedHouseScript.worldCenterPos.y > GlobalUIManager.camera.target.y+xLimit)
					{
						Debug.Log("House deselected");
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					}
				}	
			}
		}
	}
	
	#region GUI AND UPDATE
	
	// Detect if a tap / click is performed
	bool IsTap() {
		// A press stores its position and time and sets tapRadius to 30, making the accepted area
		// ±90 pixels around the release.
		if(Input.GetButtonDown("Fire1")) {
			pressedMousePosition = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			tapRadius = 30;
			tapStart = Time.time;
		}
		if(Input.GetButtonUp("Fire1")) {
			// Any press held longer than 0.25 seconds is never a tap.
			if((tapStart + tapThreshold) < Time.time) {
				return false;
			}
			// Press at (100,100) and release at (150,120): the square spans 60–240 by 30–210,
			// contains the press, so it counts as a tap.
			if(new Rect(Input.mousePosition.x-tapRadius*3, Input.mousePosition.y-tapRadius*3, tapRadius*6, tapRadius*6).Contains(pressedMousePosition)) {
				return true;
			}
			else {
				pressedMousePosition = new Vector2(0,0);
			}
		}
		return false;
	}
	
	void UpdatePlayerLevel()
	{
		// Shows the level-up screen once per level gain, waiting while the quest list is open;
		// jumping from level 3 to 5 sends a single LEVEL_GAINED event with 5.
		if(GlobalUIManager.levelUpScreen != null && Account.PlayerLevel > Account.CongratulatedLevel && !questSystem.questListVisible)
		{
			Debug.Log("Saved level was "+Account.CongratulatedLevel+" and current is(Server): "+Account.PlayerLevel);
			GlobalUIManager.levelUpScreen.display = true;
			QuestComInterface.SendEvent(QuestComInterface.GameEvent.LEVEL_GAINED, Account.PlayerLevel);
			Account.CongratulatedLevel = Account.PlayerLevel;
			Debug.Log("Now saved level is: "+Account.CongratulatedLevel);
			GlobalUIManager.playerStatsBar.drawExperience = 0;
		}
	}
	
	/// <summary>
	/// collectAlso is not read; animationTime is not reset here, so a pop started during another
	/// one continues from that phase.
	/// </summary>
	void PlayPopAnimation(HouseScript haus, bool collectAlso) {
		houseScriptInAnimation = haus;
		playHousePOP = true;
	}
	
	/// <summary>
	/// Drawn above default-depth GUI; the skin set here applies to every later GUI call in this
	/// pass, including GlobalUIManager.DrawUI.
	/// </summary>
	void OnGUI () {	
		
		GUI.depth = -1;
		
		// SET STANDARD GUISKIN FOR WHOLE GAME
		if(skin) {
			GUI.skin = skin;
		}
		
		// Each label rises 30 pixels per unit of its timer and is removed once sin(timer) ≤ 0, at
		// about 3.14 accumulated, roughly 94 pixels up; i is decremented after RemoveAt so the
		// next entry is not skipped.
		for(int i=0;i<collectAnimations.Count;++i)
		{
			collectAnimations[i].house.CalculateArrowPosition(collectAnimations[i].house.worldCenterPos);
				UtilityUI.DropShadowLabel(new Rect(collectAnimations[i].house.arrowScreenPos.x,collectAnimations[i].house.arrowScreenPos.y-30*collectAnimations[i].drawCollectAmountTimer,100,100), 
					collectAnimations[i].drawCollectText,Color.black,skin.GetStyle("NewCenteredFont") );
			collectAnimations[i].drawCollectAmountTimer += Time.deltaTime;
			if(Mathf.Sin(collectAnimations[i].drawCollectAmountTimer) <= 0) {
				collectAnimations.RemoveAt(i);
				--i;
			}
		}
		
		// Placement buttons show only while the pending building is not being dragged, and the
		// camera is aimed at it.
		if(constructionMode && !movingBuilding) {
			UpdateBuildingOptionsPosition(moveHouseScript.worldCenterPos);
			
			if (moveHouseScript != null) {
				GlobalUIManager.camera.desiredTarget = moveHouseScript.worldCenterPos;
			}
			
			GUI.BeginGroup(buildingOptionsRectangle);
			
			// Decorations are blocked by roads as well as buildings, other types only by reserved
			// squares; when blocked no confirm button is drawn at all.
			if(moveHouseScript.type == BuildingType.Decoration && testGrid.IsAnyOfTheseSquaresReservedIncludingRoads(moveHouseScript.worldPositionSquares.ToArray())) {
			}
			else if(testGrid.IsAnyOfTheseSquaresReserved(moveHouseScript.worldPositionSquares.ToArray())) {
			}
			else {
				if(GUI.Button(placeBuildingRectangle, VillageAssetLinker.GetVillageGUITexture("validSign"), GUIStyle.none)) {
					// Confirming is allowed only in the tutorial's placement steps or after the
					// tutorial, and each placement step advances to its speed-up popup.
					if(TutorialAgent.state == TutorialState.PLACE_FARM ||
						TutorialAgent.state == TutorialState.PLACE_DOGHOUSE ||
						TutorialAgent.state == TutorialState.PLACE_CATBASKET ||
						TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
						Fabric.EventManager.Instance.PostEvent("UiOkButton");
						movingBuilding = false;
						constructionMode = false;
						editMode = false;
						PlaceHereButton();
						if(TutorialAgent.state == TutorialState.PLACE_FARM) {
							TutorialAgent.SetState(TutorialState.FARM_SPEEDUP_POPUP);
						}
						else if(TutorialAgent.state == TutorialState.PLACE_CATBASKET) {
							TutorialAgent.SetState(TutorialState.CATBASKET_SPEEDUP_POPUP);
						}
						else if(TutorialAgent.state == TutorialState.PLACE_DOGHOUSE) {
							TutorialAgent.SetState(TutorialState.DOGHOUSE_SPEEDUP_POPUP);
						}
					}
				}
			}
			
			// The button is drawn whenever the building is unpaid, but a click only acts after the
			// tutorial, since GUI.Button is evaluated before the tutorial check.
			if(moveHouseScript.notPaidYet && GUI.Button(cancelBuildingRectangle, VillageAssetLinker.GetVillageGUITexture("deleteSign"), GUIStyle.none)
				&& TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
				if(moveHouseScript.notPaidYet) {
					// An unpaid building has reserved no squares yet, since only PlaceHereButton
					// reserves them, so removing and destroying it needs no grid release.
					houses.Remove (moveHouseScript.gameObject);
					Destroy(moveHouseScript.gameObject);

					constructionMode = false;
					houseInconstruction = false;
					movingBuilding = false;
					editMode = false;
					GlobalUIManager.someWindowIsOn = false;
					GlobalUIManager.actionBarScript.hideBar = false;
					// Cancelling during placement rewinds the tutorial to choosing the building
					// from the market again.
					if(TutorialAgent.state == TutorialState.PLACE_FARM) {
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_FARM);
					}
					else if(TutorialAgent.state == TutorialState.PLACE_CATBASKET) {
						TutorialAgent.SetState(TutorialState.SELECT_MARKET_FOR_CATBASKET);
					}

					// Grid highlight parts are removed once no building is being placed.
					testGrid.DestroyGridParts();
					someHouseSelected = false;
				}
				else {
					Fabric.EventManager.Instance.PostEvent("UiOkButton");
					waitingDeleteAnswer = true;
					GlobalUIManager.areYouSureScript.Activate("Are you sure you want to delete this house?", 0, false);
				}
			}
			
			GUI.EndGroup();
		}
		
		GlobalUIManager.DrawUI();
		DrawVillageMenu();
		
		// ASK SURE
		if(waitingDeleteAnswer) {
			// Dialog state 0 is the delete prompt; a yes marks the building as removing, destroys
			// its construction visuals, releases its units, records the state and deducts the
			// removal cost.
			if(GlobalUIManager.areYouSureScript.yesAnswered && GlobalUIManager.areYouSureScript.state == 0) {
				Debug.Log("deleted");
				 
				moveHouseScript.state = BuildingState.Removing;
				DestroyObject(moveHouseScript.destroyThisParticleWhenBuildingIsReady);
				DestroyObject(moveHouseScript.destroyThisParticleTooWhenBuildingIsReady);
				DestroyObject(moveHouseScript.destroyThisConstructionSiteWhenBuildingIsReady);
				
				// If the building has units inside it, release them
				if(moveHouseScript.type == BuildingType.Unit) {
					// Unit counts are looked up by the building's instance ID, and AddUnits with
					// the negative count empties it: 7 units inside gives -7.
					int unitCount = PlayerArmyInformation.GetUnitsInBuilding((int)moveHouseScript.ID);
					if(unitCount > 0) {
						PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID,
							(int)moveHouseScript.ID, -1*unitCount);
					}
				}
				
				Buildings.ChangeBuildingState(moveHouseScript.ID, (byte)BuildingState.Removing);
				
				houseInconstruction = false;				
				waitingDeleteAnswer = false;
				Fabric.EventManager.Instance.PostEvent("CombatCastleCollapse");
				// Remove money from player
				switch(moveHouseScript.type) {
				case BuildingType.Resource:
					Account.AddResource(ResourceReward.ResourceType.Currency, -ResourceBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).removeCost);
					break;
				case BuildingType.Unit:
					Account.AddResource(ResourceReward.ResourceType.Currency, -UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).removeCost);
					break;
				case BuildingType.Decoration:
					Account.AddResource(ResourceReward.ResourceType.Currency, -Decorations.GetDecorationInformation((int)moveHouseScript.buildingID).removeCost);
					break;
				}
			}
			else if(GlobalUIManager.areYouSureScript.noAnswered && GlobalUIManager.areYouSureScript.state == 0) {
				waitingDeleteAnswer = false;
			}
		}
		
		if(ServerCall.showAlert) {
			if(connectionAlertBackground == null) {
				// Created only once and kept for later alerts.
				connectionAlertBackground = new Texture2D(1,1,TextureFormat.RGBA32,false);
				connectionAlertBackground.SetPixel(0,0,new Color(0,0,0,1));
				connectionAlertBackground.Apply();
			}
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),connectionAlertBackground);
			// Everything after this is laid out in the 1024-wide reference space from
			// GUIScaleHelper, and the matrix is reset before leaving the block.
			GUI.matrix = GUIScaleHelper.GetTopMatrix();
			GlobalUIManager.someWindowIsOn = true;
			// The accept button is centered on (512,484) in reference space, whatever its texture
			// size.
			Rect buttonRect = new Rect(512 - VillageAssetLinker.GetVillageGUITexture("acceptButton").width/2f,
									 484 - VillageAssetLinker.GetVillageGUITexture("acceptButton").height/2f,
									  VillageAssetLinker.GetVillageGUITexture("acceptButton").width,
									  VillageAssetLinker.GetVillageGUITexture("acceptButton").height);
			// The image is centered horizontally with its bottom edge at y 404.
			GUI.DrawTexture( new Rect((1024 - this.noConnectionOrc.width) * 0.5f,                   // Centered alignment
									   404 - noConnectionOrc.height,  								// Bottom alignment
									   noConnectionOrc.width,
									   noConnectionOrc.height),
				noConnectionOrc );
			// An invisible button takes the click and its texture is drawn later; clicking hides
			// the alert, re-arms alerts for the next connection error and releases the window
			// flag.
			if(GUI.Button(buttonRect,"",GUIStyle.none)) {
				ServerCall.showAlert = false;
				ServerCall.showAlertIfConnectionError = true;
				GlobalUIManager.someWindowIsOn = false;
			}
			GUI.Box(new Rect(242,284,540,200),"");
			UtilityUI.DropShadowLabel(new Rect(292,284,440,200),"Connection error! This game requires an Internet connection.",Color.black, skin.GetStyle("FinishNowText"));
			GUI.DrawTexture(buttonRect,VillageAssetLinker.GetVillageGUITexture("acceptButton"));
			UtilityUI.DropShadowLabel(buttonRect,"Refresh",Color.black, skin.GetStyle("FinishNowText"));
			GUI.matrix = Matrix4x4.identity;
			
			GlobalUIManager.loadingScreen.DrawUI();
		}
		
		// Called on every OnGUI event, not once per frame, since Unity calls OnGUI several times
		// per frame.
		ServerCall.SyncServer();
	}
	
	/// <summary>
	/// Top center of the confirm button in screen coordinates: options at (300,100) with the place
	/// rectangle (10,10,80,80) give (350,110).
	/// </summary>
	public Vector2 GetArrowPositionPlaceBuilding() {
		Vector2 finalPos = Vector2.zero;
		finalPos.x += buildingOptionsRectangle.x;
		finalPos.y += buildingOptionsRectangle.y;
		finalPos.x += placeBuildingRectangle.x + placeBuildingRectangle.width*0.5f;
		finalPos.y += placeBuildingRectangle.y;
		
		return finalPos;
	}
	
	void DrawVillageMenu() {
		if(GlobalUIManager.AreWindowsClosed()) {
			// The menu is drawn in scaled GUI space and the matrix is reset to identity
			// afterwards.
			GUI.matrix = Matrix4x4.Scale(GUIScaleHelper.GetScale());
			
			int height = 50;
			int width = 140;
			int space = 0;
			// The group grows with menuPos, so the buttons are clipped in or out as the panel
			// slides.
			GUI.BeginGroup(new Rect(10,50,310,menuPos+height+19));
			if(menuPos>0) {
				GUI.Box(new Rect(0,height+20,310,menuPos+9),"");
			}
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || AdminMenuEnabledInMobile) {
				if(GUI.Button(new Rect(10,10,width,height),"Admin Menu")){
					showMenu = !showMenu;
					Fabric.EventManager.Instance.PostEvent("UiOkButton");
				}
				// With 8 rows of 60 pixels the panel stops opening at 8·60+10 = 490.
				int shrinkCountReal = 8;
				
				if(showMenu) {
					if(menuPos < shrinkCountReal*(height+10)+10) {
						menuPos+=20;
					}
				}
				else {
					if(menuPos > 0) {
						menuPos-=20;
					}
				}
				if(menuPos>0) {
					// Rows sit at space·60+20: the first column starts at space 2 (y 140) and runs
					// to space 7 (y 440).
					if(GUI.Button(new Rect(10, (space+=2)*(height+10)+20,width,height),"Add coins 100k")){ 
						showMenu = !showMenu; 
						Account.AddResource(ResourceReward.ResourceType.Currency, 100000); 
					}
					if(GUI.Button(new Rect(10, ++space*(height+10)+20,width,height),"Add coins 1k")){ 
						Account.AddResource(ResourceReward.ResourceType.Currency, 1000);
						showMenu = !showMenu; 
					}
					if(GUI.Button(new Rect(10, ++space*(height+10)+20,width,height),"Add xp")){ 
						Account.AddPlayerExperience(100);
					}
					if(GUI.Button(new Rect(10, ++space*(height+10)+20,width,height),"Reset")){
						Fabric.EventManager.Instance.PostEvent("UiOkButton");
						Account.Reset();
						FlurryAgent.Instance.onEndSession();
						GlobalUIManager.LoadLevel("NewVillage");
					}
					if(GUI.Button(new Rect(10, ++space*(height+10)+20,width,height),"Add Diamonds")){
						Account.AddResource(ResourceReward.ResourceType.Premium, 100);
					}
					if(GUI.Button(new Rect(10, ++space*(height+10)+20, width, height), "Skip tutorial")) {
						TutorialAgent.SetState(TutorialState.TUTORIAL_FINISHED);	// SKIPS TUTORIAL FUNCTIONS
					}
					// Second-column buttons subtract 8 from space, so space 8 to 12 land at rows 0
					// to 4 (y 20 to 260) at x 160.
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"FB post")){ 
						RRSocialNetworkPluginKit.postToFacebookWall("testiposti");
					}
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"Update $ prices")) {
						// Runs a fixed product list through the iOS price handler, exercising
						// price updates without the store.
						Product[] products = new Product[12];
						products[ 0] = new Product("pvo_gold_1k","ja","sj",1);
						products[ 1] = new Product("pvo_gold_2.5k","ja","sj",2);
						products[ 2] = new Product("pvo_gold_5k","ja","sj",3);
						products[ 3] = new Product("pvo_gold_15k","ja","sj",4);
						products[ 4] = new Product("pvo_gold_45k","ja","sj",5);
						products[ 5] = new Product("pvo_gold_100k","ja","sj",6);
						products[ 6] = new Product("pvo_premium_10","ja","sj",1);
						products[ 7] = new Product("pvo_premium_50","ja","sj",2);
						products[ 8] = new Product("pvo_premium_150","ja","sj",3);
						products[ 9] = new Product("pvo_premium_400","ja","sj",4);
						products[10] = new Product("pvo_premium_1.5k","ja","sj",5);
						products[11] = new Product("pvo_premium_3k","ja","sj",6);
						ios_PaymentEvent_Products(products);
					}
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"Buy successful")) {
						RRInappBillingPluginKit.BuySuccesfulPurchase();
					}
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"Tweet")){ 
						RRSocialNetworkPluginKit.postToTwitter("testTweet");
					}
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"10s Notification")){ 
						EtceteraTwoBinding.scheduleLocalNotification(10,"Something happened","Find out now");
					}
					if(GUI.Button(new Rect(width+20,(++space-shrinkCountReal)*(height+10)+20,width,height),"fail popup")){ 
						GlobalUIManager.areYouSureScript.Activate("Couldn't buy item:\nerror message.", 3, true);
					}
				}
			}
			GUI.EndGroup();
			GUI.matrix = Matrix4x4.identity;
		}
		
	}
	
	/// <summary>
	/// Covers the screen with the opaque texture, then draws a 400x300 message area at (312,234) in
	/// reference space inside a box padded 40 pixels sideways and 20 vertically.
	/// </summary>
	private void DrawUpdateClientButton() {
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),backgroundOpaqueTexture);
		GUI.matrix = GUIScaleHelper.GetTopMatrix();
		
		Rect area = new Rect(312,234,400,300);
		GUI.Box(new Rect(area.x - 40,area.y - 20,area.width + 80,area.height + 40), "");
		UtilityUI.DropShadowLabel(area, "This version of the client is out of date. Please update the game.",
			Color.black, skin.GetStyle("NewCenteredFont"));

		GUI.matrix = Matrix4x4.identity;
	}
	
	// MOVING THE BUILDING
	void UpdateBuildingMoving()
	{
		// Only while dragging: when the pointer hits the grid the building snaps to that grid
		// point and the highlight follows its footprint.
		if(movingBuilding && moveHouse) {
			if(testGrid.GetWorldPosition(Input.mousePosition, moveHouseScript)) {
				moveHouseScript.SetGridPosition(new Vector2(testGrid.lastGridPointX, testGrid.lastGridPointY));
				testGrid.RedrawGrid(moveHouseScript.worldPositionSquares);
			}
		}
	}
	
	// Moving building stuff!
	void UpdateBuildingOptionsPosition(Vector3 position) {
		// Uses the building's screen position, whose y counts from the bottom.
		Vector3 pos = Camera.mainCamera.WorldToScreenPoint(position);
		buildingOptionsRectangle.x = pos.x - buildingOptionsRectangle.width*0.5f;
		// Places the panel above the building with a height-dependent offset: screen height 768,
		// building at y 400, panel height 100 gives 768−400−100+(20−76.8) = 211.2.
		buildingOptionsRectangle.y = Screen.height-pos.y- buildingOptionsRectangle.height+(pos.y*0.05f-Screen.height*0.1f);
	}
	
	void UpdateHouseClickMove() {
		// Presses on the option buttons are ignored so they never start a drag.
		if(!HitsBuildingOptionRectangle()) {
			if(Input.GetButtonDown("Fire1")) {
				testGrid.GetWorldPosition(Input.mousePosition ,out droppingPoint);
				// A drag starts only when the pressed grid point is one of the building's
				// highlight tiles; the camera is turned off so the same press does not pan it.
				foreach(Vector2 tile in moveHouseScript.highlightTiles) {
					if(tile.x == testGrid.lastGridPointX && testGrid.lastGridPointY == tile.y) {
						GlobalUIManager.camera.cameraActive = false;
						movingBuilding = true;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the building under the pressed grid point unless it is cycling or under construction,
	/// frees its squares and enters construction mode; the loop keeps going, so the last match in
	/// the list wins.
	/// </summary>
	void SelectClickedBuilding() {
		if(Input.GetButtonDown("Fire1")) {
			if(movingBuilding == false) {
				if(!HitsBuildingOptionRectangle()) {
					bool selected = false;
					
					if(testGrid.GetWorldPosition(Input.mousePosition, out droppingPoint) && !someHouseSelected) {
						foreach(GameObject go in houses) {
							if(go != null) {
								HouseScript hs = go.GetComponent<HouseScript>();
								if(hs.IsThisHere(new Vector2(testGrid.lastGridPointX,testGrid.lastGridPointY),false) && hs.state!=BuildingState.InCycle && hs.state!=BuildingState.InConstruction) {
									moveHouse = go;
									moveHouseScript = moveHouse.GetComponent<HouseScript>();
									// THIS ENABLES THE OLD PLACES
									testGrid.UnReserve(moveHouseScript.worldPositionSquares);
									movingBuilding = false;
									constructionMode = true;
									testGrid.RedrawGrid(hs.worldPositionSquares);
									selected = true;
									someHouseSelected = true;
									Debug.Log("HOUSE SELECTED!!!!!!!!!!!");
								}
							}
						}
					}
					// Removed after the loop, since removing inside the foreach would break the
					// enumeration.
					if(selected) {
						houses.Remove(moveHouse);
					}
				}
			}
		}
	}
	
	#region Method to set move target externally
	/// <summary>
	/// Makes a building the move target without entering construction mode; unReserve additionally
	/// frees its squares on the grid.
	/// </summary>
	public void setSelectedHouseForMoving(GameObject house, bool unReserve){
		moveHouse = house;
		moveHouseScript = moveHouse.GetComponent<HouseScript>();
		if(unReserve){
			testGrid.UnReserve(moveHouseScript.worldPositionSquares);
		}
		movingBuilding = false;
		constructionMode = false;
	}
	#endregion
	
	/// <summary>
	/// Raises the selected building by 0.002 per call and puts every other building back at height
	/// 0.
	/// </summary>
	void DebugHighlight() {
		foreach(GameObject go in houses) {
			if(moveHouse == go) {
				go.transform.position += new Vector3(0,0.002f,0);
			}
			else {
				go.transform.position = new Vector3(go.transform.position.x, 0, go.transform.position.z);
			}
		}
	}
	
	// Convert wishlist reward resource type to quest game event
	QuestComInterface.GameEvent ConvertRewardTypeToGameEvent(ResourceReward.ResourceType rType){
		// Reward types without their own case fall back to UNIT_COLLECTED.
		switch(rType){
		case ResourceReward.ResourceType.Currency:
			return QuestComInterface.GameEvent.CURRENCY_COLLECTED;
		case ResourceReward.ResourceType.Experience:
			return QuestComInterface.GameEvent.EXPERIENCE_COLLECTED;
		case ResourceReward.ResourceType.Wood:
			return QuestComInterface.GameEvent.WOOD_COLLECTED;
		case ResourceReward.ResourceType.Iron:
			return QuestComInterface.GameEvent.IRON_COLLECTED;
		case ResourceReward.ResourceType.Premium:
			return QuestComInterface.GameEvent.PREMIUM_COLLECTED;
		}
		return QuestComInterface.GameEvent.UNIT_COLLECTED;
	}
	
	/// <summary>
	/// Acts only on a tap that neither the action bar nor the quest button consumed, with every
	/// window closed.
	/// </summary>
	void CheckForInfoWindowClick() {
		if(IsTap() && !GlobalUIManager.actionBarScript.ActionBarClicked() && GlobalUIManager.AreWindowsClosed() && !GlobalUIManager.questSystem.QuestListButtonPressed())
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			Debug.Log("Start of the click. Action house is null: "+(GlobalUIManager.actionBarScript.selectedHouseScript == null));
			// Buildings are considered only when the pointer also hits the grid.
			if(testGrid.GetWorldPosition(Input.mousePosition,out droppingPoint)) {
				RaycastHit hit;
				bool autoCol = false;
				bool foundBuildingToClick = false;
				
				// Houses are tested in list order, not by distance: the first with any child
				// collider hit within 10000 units wins, and the break below stops the search even
				// when the tutorial filter rejects it.
				foreach(GameObject go in houses) {
					if(go != null) {
						HouseScript hs = go.GetComponent<HouseScript>();
						
						bool clicked = false;
						
						foreach(var houseCollider in go.GetComponentsInChildren<Collider>())
						{
							if(houseCollider.Raycast(ray, out hit, 10000))
							{
								clicked = true;
								break;
							}
						}
						if(clicked) {
							// During the tutorial only the building that the current step asks for
							// responds; after the tutorial every building does.
							if(TutorialAgent.state == TutorialState.SELECT_FARM_FOR_SPEEDUP ||
								TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_SPEEDUP ||
								TutorialAgent.state == TutorialState.SELECT_DOGHOUSE_FOR_SPEEDUP ||
								TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAINING ||
								TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAIN_SPEEDUP ||
								TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
								if((TutorialAgent.state == TutorialState.SELECT_FARM_FOR_SPEEDUP && hs.buildingID == 1 && hs.type == BuildingType.Resource) ||
									(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_SPEEDUP && hs.buildingID == 1 && hs.type == BuildingType.Unit) ||
									(TutorialAgent.state == TutorialState.SELECT_DOGHOUSE_FOR_SPEEDUP && hs.buildingID == 2 && hs.type == BuildingType.Unit) ||
									(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAINING && hs.buildingID == 1 && hs.type == BuildingType.Unit) ||
									(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAIN_SPEEDUP && hs.buildingID == 1 && hs.type == BuildingType.Unit) ||
									TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
									GlobalUIManager.camera.cameraActive = false;
									
									Debug.Log("autocollect: "+hs.IsAutoCollectOn());
									Debug.Log("Is not resource: "+ !(hs.type == BuildingType.Resource));
									// Resource buildings with auto-collect on and out of
									// construction are collected instead of focused; every other
									// building focuses the camera.
									if(hs.inConstruction || !hs.IsAutoCollectOn() || hs.type != BuildingType.Resource) {
										Fabric.EventManager.Instance.PostEvent("UiSelectButton");
										GlobalUIManager.camera.desiredTarget = hs.worldCenterPos;
									}
									else {
										autoCol=true;
									}
									
									if(TutorialAgent.state == TutorialState.SELECT_FARM_FOR_SPEEDUP) {
										if(hs.type == BuildingType.Resource && hs.buildingID == 1) {
											TutorialAgent.SetState(TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM);
										}
									}
									else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_SPEEDUP) {
										if(hs.type == BuildingType.Unit && hs.buildingID == 1) {
											TutorialAgent.SetState(TutorialState.ACTIONBAR_SPEEDUP_FOR_CATBASKET);
										}
									}
									else if(TutorialAgent.state == TutorialState.SELECT_DOGHOUSE_FOR_SPEEDUP) {
										if(hs.type == BuildingType.Unit && hs.buildingID == 2) {
											TutorialAgent.SetState(TutorialState.ACTIONBAR_SPEEDUP_FOR_DOGHOUSE);
										}
									}
									else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAINING) {
										if(hs.type == BuildingType.Unit && hs.buildingID == 1) {
											TutorialAgent.SetState(TutorialState.ACTIONBAR_TRAIN_FOR_CATBASKET);
										}
									}
									else if(TutorialAgent.state == TutorialState.SELECT_CATBASKET_FOR_TRAIN_SPEEDUP) {
										if(hs.type == BuildingType.Unit && hs.buildingID == 1) {
											TutorialAgent.SetState(TutorialState.ACTIONBAR_SPEEDUP_FOR_TRAINING);
										}
									}
										
									
									// Buildings out of construction become the action bar target
									// and the move target; those in construction get the action
									// bar only.
									if(!autoCol) {
										if(hs.state != BuildingState.InConstruction)
										{
											Debug.Log("House in checking: "+hs.ID);
											if(hs.type == BuildingType.Resource) {
												Debug.Log("resource checked. Houses are the same: "+(hs==GlobalUIManager.actionBarScript.selectedHouseScript));
												if(GlobalUIManager.AreWindowsClosed() && hs != GlobalUIManager.actionBarScript.selectedHouseScript)
												{
													PlayPopAnimation(hs, false);
													GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource , 0, hs);
													setSelectedHouseForMoving(go, false);
													foundBuildingToClick = true;
												}
											
											} else if(hs.type == BuildingType.Unit) {
												if(GlobalUIManager.AreWindowsClosed() && hs != GlobalUIManager.actionBarScript.selectedHouseScript)
												{
													PlayPopAnimation(hs, false);
													GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit , UnitBuildings.GetBuildingInformation((int)hs.buildingID).unitID, hs);
													setSelectedHouseForMoving(go, false);
													foundBuildingToClick = true;
												}
											
											} else if(hs.type == BuildingType.Decoration) {
												if(GlobalUIManager.AreWindowsClosed() && hs != GlobalUIManager.actionBarScript.selectedHouseScript)
												{
													PlayPopAnimation(hs, false);	
													GlobalUIManager.actionBarScript.ChangeBar( ActionBarState.Decoration, 0, hs);
													setSelectedHouseForMoving(go, false);
													foundBuildingToClick = true;
												}
											}
										}
										else if(hs.state == BuildingState.InCycle || hs.state == BuildingState.InConstruction) {
											if(hs != GlobalUIManager.actionBarScript.selectedHouseScript && GlobalUIManager.AreWindowsClosed()) {
												if(hs.type == BuildingType.Resource) {
													PlayPopAnimation(hs, false);
													GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource, 0, hs);
													foundBuildingToClick = true;
												}
												else if(hs.type == BuildingType.Unit) {
													PlayPopAnimation(hs, false);
													GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit, UnitBuildings.GetBuildingInformation((int)hs.buildingID).unitID, hs);
													foundBuildingToClick = true;
												}
												else if(hs.type == BuildingType.Decoration) {
													PlayPopAnimation(hs, false);
													GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Decoration, 0, hs);
													foundBuildingToClick = true;
												}
											}
										}
									}
									
									// Auto-collect adds a floating label and credits the
									// collection at once.
									if(hs.state != BuildingState.InConstruction && hs.type == BuildingType.Resource)
									{
										if(hs.IsAutoCollectOn())
										{
											Fabric.EventManager.Instance.PostEvent("BuildItemCollected");
											collectAnimations.Add(new CollectAnimationElement(hs));
											HandleCollect(hs);
										}
									}
								}
							}
							break;
						}
					}
				}
				
				// A tap that hit no building after the tutorial clears the selection and returns
				// the action bar to neutral, passing houses[0] as its reference.
				if(!foundBuildingToClick && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
					if(GlobalUIManager.actionBarScript.selectedHouseScript != null) {
						Fabric.EventManager.Instance.PostEvent("UiSelectButton");
					}
					if(GlobalUIManager.actionBarScript.barState != ActionBarState.Neutral &&
						GlobalUIManager.AreWindowsClosed() && houses[0] != null) {
						GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 1, houses[0].GetComponent<HouseScript>());
					}
					GlobalUIManager.actionBarScript.selectedHouseScript = null;
					if(TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM) {
						TutorialAgent.SetState(TutorialState.SELECT_FARM_FOR_SPEEDUP);
					}
					else if(TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_CATBASKET) {
						TutorialAgent.SetState(TutorialState.SELECT_CATBASKET_FOR_SPEEDUP);
					}
				}
			}
		}
	}
	
	void HandleCollect() {
		// Collects from the building that last received a pop animation.
		HandleCollect(houseScriptInAnimation);
	}
	
	/// <summary>
	/// Logs the collected amount as a rounded percentage of maxAmount from
	/// GetStatistics(buildingID, 1), credits it as currency and spawns a coin particle at the
	/// building.
	/// </summary>
	void HandleCollect(HouseScript houseScriptToCollect) {
		if(houseScriptToCollect.type == BuildingType.Resource && houseScriptToCollect.state != BuildingState.InConstruction) {
			int percentage = Mathf.RoundToInt(houseScriptToCollect.GetCollectedCurrency()/ResourceBuildings.GetStatistics(houseScriptToCollect.buildingID, 1).maxAmount*100);
			FlurryAgent.Instance.logGoldCollected((int)houseScriptToCollect.buildingID,percentage);
			Account.CollectResources(houseScriptToCollect.ID, 0, ResourceReward.ResourceType.Currency, houseScriptToCollect.GetCollectedCurrency(), 0, 0);
			
			GameObject particle = (GameObject)Instantiate(VillageAssetLinker.GetVillageParticle("coinParticle"));
			particle.transform.position = houseScriptToCollect.gameObject.transform.position;
		}
		// Any building out of construction is reset to Ready, resource or not.
		if(houseScriptToCollect.state != BuildingState.InConstruction) 
		{
			houseScriptToCollect.state = BuildingState.Ready;
		}
	}
	
	/// <summary>
	/// Creates an unpaid building in construction state as the new move target, placed where the
	/// grid suggests for the given squares; when a placement is already running only the warning
	/// flag is set.
	/// </summary>
	public void AddBuilding(int buildingID, List<Vector2> squares, BuildingType type, bool instantBuild, string name) {
		if(!constructionMode) {
			movingBuilding = false;
			constructionMode = true;
			editMode = true;
			GameObject go;
			HouseScript hs;
			// Lookup is by name only; an unknown name gets the three-square fallback footprint,
			// and the squares argument is used only to pick the location.
			if(villageAssetLinker.GetVillagePrefabAsset(name) != null) {
				go = (GameObject)Instantiate(villageAssetLinker.GetVillagePrefabAsset(name).prefab);
				hs = go.GetComponent<HouseScript>();
				if(type == BuildingType.Resource) {
					hs.InitializeSquares(ResourceBuildings.GetBuildingInformation(buildingID).buildingForm, (uint)buildingID);
				}
				if(type == BuildingType.Unit) {
					hs.InitializeSquares(UnitBuildings.GetBuildingInformation(buildingID).buildingForm, (uint)buildingID);
				}
				if(type == BuildingType.Decoration) {
					hs.InitializeSquares(Decorations.GetDecorationInformation(buildingID).buildingForm, (uint)buildingID);
				}
			}
			else {
				go = (GameObject)Instantiate(droppableHouse);
				hs = go.GetComponent<HouseScript>();
				List<Vector2> squaresT = new List<Vector2>();
				squaresT.Add(new Vector2(0,0));
				squaresT.Add(new Vector2(-1,0));
				squaresT.Add(new Vector2(0,-1));
				hs.InitializeSquares(squaresT, (uint)buildingID);
			}
			// The suggested world position is turned into grid coordinates and back so the
			// building sits exactly on a cell.
			go.transform.position = testGrid.WhereShouldThisBePlaced(squares);
			hs.instantBuild = instantBuild;
			// notPaidYet marks a shop purchase: PlaceHereButton charges the cost and clears it,
			// and the cancel button is offered only while it is set.
			hs.notPaidYet = true;
			hs.type = type;
			hs.name = name;
			hs.Rotate(0);
			hs.SetGridPosition(new Vector2(testGrid.WorldToGrid(go.transform.position).x, testGrid.WorldToGrid(go.transform.position).y));
			hs.level = 1;
			go.transform.position = testGrid.GridToWorld((int)hs.GetPosition().x, (int)hs.GetPosition().y);
			hs.state = BuildingState.InConstruction;
			houses.Add(go);
			testGrid.RedrawGrid(go.GetComponent<HouseScript>().worldPositionSquares);
			moveHouse = go;
			moveHouseScript = hs;
			someHouseSelected = true;
			UpdateBuildingOptionsPosition(hs.worldCenterPos);
		}
		else {
			showCannotBuildWarning = true;
		}
	}
	
	/// <summary>
	/// Commits the move target when the bounds check returns true: a building with ID 0 is recorded
	/// as new and charged, any other has its new position saved. The window flag and bar visibility
	/// are reset in every case.
	/// </summary>
	void PlaceHereButton() {
		if(testGrid.CheckIfBuildingSquaresOutOfBoundaries(moveHouseScript.worldPositionSquares)) {
			// Roads do not reserve squares, so other buildings can still be placed over them.
			if (!moveHouseScript.name.StartsWith("Road")) {
				testGrid.ReserveSquares(moveHouseScript.worldPositionSquares);
			}
			if(moveHouseScript.ID == 0) {
				Debug.Log("Building name: "+moveHouseScript.name);
				moveHouseScript.ID = Buildings.AddBuilding((int)moveHouseScript.GetPosition().x, (int)moveHouseScript.GetPosition().y, moveHouseScript.rotation, 
														   moveHouseScript.type, moveHouseScript.buildingID, moveHouseScript.level, moveHouseScript.name, 1);
				// A non-negative ID from Buildings.AddBuilding commits the construction; a
				// negative one undoes the placement below.
				if(moveHouseScript.ID >= 0) {
					FlurryAgent.Instance.logBuildingStarted(false, (int)moveHouseScript.buildingID);
					// UPDATE STATE TO: UNDER CONSTRUCTION
					Buildings.ChangeBuildingState(moveHouseScript.ID, (byte)BuildingState.InConstruction);
					moveHouseScript.state = BuildingState.InConstruction;
					moveHouseScript.inConstruction = true;
					houseInconstruction = true;
					editMode = false;
					moveHouse = null;
					testGrid.DestroyGridParts();
					constructionMode = false;
					movingBuilding = false;
					someHouseSelected = false;
					
					// Decorations get no construction site; GetScaledConstructionSite changes only
					// unit buildings, so other types pass through it untouched.
					if(moveHouseScript.type != BuildingType.Decoration) {
						moveHouseScript.destroyThisConstructionSiteWhenBuildingIsReady = (GameObject)Instantiate(GlobalUIManager.microVillageUI.constructionSitePrefab,moveHouseScript.worldCenterPos, Quaternion.identity);
					}
					moveHouseScript.destroyThisParticleWhenBuildingIsReady = (GameObject)Instantiate(VillageAssetLinker.GetVillageParticle("buildParticle"), 
						moveHouseScript.worldCenterPos, Quaternion.identity);
					moveHouseScript.destroyThisParticleTooWhenBuildingIsReady = (GameObject)Instantiate(VillageAssetLinker.GetVillageParticle("damageParticle"), 
					 	moveHouseScript.worldCenterPos, Quaternion.identity);
					moveHouseScript.destroyThisConstructionSiteWhenBuildingIsReady = GetScaledConstructionSite(moveHouseScript.destroyThisConstructionSiteWhenBuildingIsReady,moveHouseScript.type, (int)moveHouseScript.buildingID);
						
					// First placement of a shop building starts its first construction and sets
					// the same walker and seen flags as LoadBuildings.
					if(moveHouseScript.notPaidYet) {
						// Building bought from shop
						moveHouseScript.firstConstruction = true;
						moveHouseScript.notPaidYet = false;
						
						Fabric.EventManager.Instance.PostEvent("BuildSmallBuildingBuilt");
						
						if(moveHouseScript.type == BuildingType.Unit)
						{
							if(UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID == 1)
							{
								catExists = true;
							}
							if(UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID == 2)
							{
								Account.DogSeen = true;
								dogExists = true;
							}
							if(UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID == 5)
							{
								Account.BearSeen = true;
								bearExists = true;
							}
							if(UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID == 6)
							{
								Account.TurtleSeen = true;
							}
						}
					}
					
					// Instant build applies only when Buildings.SpeedUp succeeds, and the flag is
					// cleared so it runs once.
					if(moveHouseScript.instantBuild && Buildings.SpeedUp(moveHouseScript.ID)) {
						GlobalUIManager.buildingInformationWindow.SpeedUp(moveHouseScript);
						moveHouseScript.instantBuild = false;
					}
					
					// The cost is subtracted from currency: a cost of 200 adds -200.
					switch(moveHouseScript.type) {
					case BuildingType.Resource:
						Account.AddResource(ResourceReward.ResourceType.Currency, -ResourceBuildings.GetStatistics(moveHouseScript.buildingID, 1).cost);
						break;
					case BuildingType.Unit:
						Account.AddResource(ResourceReward.ResourceType.Currency, -UnitBuildings.GetStatistics(moveHouseScript.buildingID, 1).cost);
						break;
					case BuildingType.Decoration:
						Account.AddResource(ResourceReward.ResourceType.Currency, -Decorations.GetDecorationInformation((int)moveHouseScript.buildingID).cost);
						break;
					}
					
					// After a road piece, another one is started at once while the player can
					// still afford it; constructionMode was cleared above, so AddBuilding proceeds
					// and makes the new piece the move target.
					if(moveHouseScript.name.StartsWith("Road") && Account.GetResourceAmount(ResourceReward.ResourceType.Currency) >= Decorations.GetDecorationInformation((int)moveHouseScript.buildingID).cost) 
					{
						AddBuilding((int)moveHouseScript.buildingID, Decorations.GetDecorationInformation((int)moveHouseScript.buildingID).buildingForm, 
							BuildingType.Decoration, false, moveHouseScript.name);
						moveHouseScript.SetGridPosition(new Vector2(testGrid.WorldToGrid(moveHouse.transform.position).x, testGrid.WorldToGrid(moveHouse.transform.position).y));
												testGrid.RedrawGrid(moveHouse.GetComponent<HouseScript>().worldPositionSquares);
						UpdateBuildingOptionsPosition(moveHouseScript.worldCenterPos);
						// Clearing constructionMode hides the buttons for this frame; editMode,
						// set again by AddBuilding, turns it back on in the next Update.
						constructionMode = false;
						houseInconstruction = false;
					}
				}
				else {
					// A failed registration frees the squares reserved above and destroys the new
					// building.
					testGrid.UnReserve(moveHouseScript.worldPositionSquares);
					houses.Remove(moveHouse);
					DestroyObject(moveHouse);
					moveHouse = null;
					testGrid.DestroyGridParts();
					constructionMode = false;
					movingBuilding = false;
					someHouseSelected = false;
					editMode = false;
				}
			}
			else {
				// An existing building saves its new position and rotation, stays selected and
				// gets the action bar for its type.
				Buildings.MoveBuilding(moveHouseScript.ID, (int)moveHouseScript.GetPosition().x, (int)moveHouseScript.GetPosition().y, moveHouseScript.rotation);
				Fabric.EventManager.Instance.PostEvent("BuildSmallBuildingPlaced");
				constructionMode = false;
				editMode = false;
				setSelectedHouseForMoving(moveHouse, false);
				someHouseSelected = true;
				if(moveHouseScript.type == BuildingType.Resource) {
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource, 0, moveHouseScript);
				}
				else if(moveHouseScript.type == BuildingType.Unit) {
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit, UnitBuildings.GetBuildingInformation((int)moveHouseScript.buildingID).unitID, moveHouseScript);
				}
				else if(moveHouseScript.type == BuildingType.Decoration) {
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Decoration, 0, moveHouseScript);
				}
				testGrid.DestroyGridParts();
			}
		}
		// Reached even when the bounds check fails, so the window flag and bar are reset and the
		// building stays where it is.
		GlobalUIManager.someWindowIsOn = false;
		GlobalUIManager.actionBarScript.hideBar = false;
	}
	
	void RotateMoveHouse90() {
		// The transform and the footprint are both turned 90 degrees, then the grid position is
		// recomputed from the world position so squares and highlight match.
		moveHouse.transform.Rotate(new Vector3(0,90,0));
		moveHouse.GetComponent<HouseScript>().Rotate90();
		moveHouse.GetComponent<HouseScript>().SetGridPosition(new Vector2(testGrid.WorldToGrid(moveHouse.transform.position).x, testGrid.WorldToGrid(moveHouse.transform.position).y));
		
		testGrid.RedrawGrid(moveHouse.GetComponent<HouseScript>().worldPositionSquares);
	}
	/// <summary>
	/// Full removal: frees the squares, drops the building from houses and from the saved table,
	/// destroys its construction visuals and object, and leaves every placement mode.
	/// </summary>
	public void DeleteMoveHouse() {
		testGrid.UnReserve(moveHouseScript.worldPositionSquares);
		houses.Remove(moveHouse);
		Debug.Log("1. remove");
		Buildings.RemoveBuilding(moveHouseScript.ID);
		DestroyObject(moveHouseScript.destroyThisConstructionSiteWhenBuildingIsReady);
		DestroyObject(moveHouseScript.destroyThisParticleWhenBuildingIsReady);
		DestroyObject(moveHouseScript.destroyThisParticleTooWhenBuildingIsReady);
		DestroyObject(moveHouse);
		moveHouse = null;
		testGrid.DestroyGridParts();
		constructionMode = false;
		movingBuilding = false;
		someHouseSelected = false;
		editMode = false;
	}
	
	bool HitsBuildingOptionRectangle() {
		// Strict comparisons, so a pointer exactly on an edge counts as outside; mousePosition is
		// in GUI coordinates, matching the rectangle.
		if(buildingOptionsRectangle.x < mousePosition.x && buildingOptionsRectangle.x+buildingOptionsRectangle.width > mousePosition.x && buildingOptionsRectangle.y < mousePosition.y && buildingOptionsRectangle.y+buildingOptionsRectangle.height > mousePosition.y) 
		{
			return true;
		}
		return false;
	}
	
	void DrawCannotBuildMessage() {
		// The warning is a centered 200x100 button that stays until clicked.
		if(showCannotBuildWarning) {
			if(GUI.Button(new Rect(Screen.width*0.5f-100,Screen.height*0.5f-50,200,100), "Place the previous building first!")) {
				showCannotBuildWarning = false;
				Fabric.EventManager.Instance.PostEvent("UiOkButton");
			}
		}
	}
	#endregion
}
