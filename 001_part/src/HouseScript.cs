/*
 * Keeps one placed building on the village grid and drives its lifecycle from the timestamps of
 * its server entry. The relative footprint in squares is shifted by SetGridPosition into absolute
 * tiles, which in turn rebuild the highlight ring and worldCenterPos; Update copies that center
 * onto the transform every frame. Each frame Update tints the renderers, then compares timers
 * (entry modified time plus a duration, against TimeHandler.CurrentMilliseconds) to move state
 * toward Ready or RewardWaiting, or to delete the building. DrawUI uses GUI calls, so it must run
 * in an OnGUI pass, and it reads the buildTime that Update's timer calls last stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class HouseScript : MonoBehaviour {

    /// <summary>
    /// Footprint offsets relative to the building origin. Rotate90 turns them in place, and
    /// SetGridPosition adds gridPosition to each one to get worldPositionSquares.
    /// </summary>
    public List<Vector2> squares = new List<Vector2>();
    /// <summary>
    /// Absolute grid tiles the building covers, used for reservation checks, the highlight ring and
    /// the center. InitializeSquares fills it with the raw offsets until SetGridPosition shifts
    /// them.
    /// </summary>
    public List<Vector2> worldPositionSquares = new List<Vector2>();
    /// <summary>
    /// Quarter turns applied so far, kept in 0..3 by Rotate90.
    /// </summary>
    public int rotation;
    public Vector2 gridPosition = new Vector2(0, 0);
    public Vector2 oldGridPosition = new Vector2(0, 0);
    /// <summary>
    /// Instance key for every Buildings lookup; it is cast to int for the army and unit calls.
    /// </summary>
    public ulong ID;
    /// <summary>
    /// Kind key into the Decorations, UnitBuildings and ResourceBuildings tables.
    /// </summary>
    public uint buildingID;
    public BuildingType type;
    public uint level;
    /// <summary>
    /// While true, Update checks GetBuildingTimeLeft every frame, and the completion steps run once
    /// when the timer reaches zero.
    /// </summary>
    public bool inConstruction;
    public bool instantBuild;
    public bool notPaidYet;
    /// <summary>
    /// Drives the switch at the end of Update. It is set from the server by SetVariables, and
    /// Update changes it as timers end.
    /// </summary>
    public BuildingState state;
    /// <summary>
    /// The x value is added in raw pixels, while the y value is multiplied by the GUI y scale
    /// first.
    /// </summary>
    public Vector2 progressBarOffset;
    /// <summary>
    /// Mean world position of the footprint tiles. Update writes it to transform.position every
    /// frame, so moving the transform directly is undone on the next frame.
    /// </summary>
    public Vector3 worldCenterPos;

    private GameObject buildingReadyParticlePrefab;
    private Texture2D idleArrowSource   = null;
    private Texture2D goldenArrowSource = null;
    /// <summary>
    /// Filled in Start, which Unity runs before the first Update that loops over it.
    /// </summary>
    private Renderer[] renderers;
    
    /// <summary>
    /// Empty means the name has not been looked up yet; see DisplayName.
    /// </summary>
    private string displayName = string.Empty;
    //This starts the build countdown by default
    public long buildTime = 15000;

    public ProgressBar progressBar = new ProgressBar();

	public bool firstConstruction = true;

	/// <summary>
	/// GUI-space rectangle (origin at the top left) set by CalculateArrowPosition and tested by
	/// MouseHitsArrow.
	/// </summary>
	public Rect arrowScreenPos;
	/// <summary>
	/// One-frame flag: Update clears it inside the renderer loop after applying the white pulse, so
	/// a caller must set it again every frame to keep the pulse.
	/// </summary>
	public bool highlighted = false;

	public float arrowScale = 1f;

    public MicroTestGrid microGrid;
    /// <summary>
    /// Footprint tiles followed by their eight-neighbour ring, rebuilt by UpdateHighlight.
    /// </summary>
    public List<Vector2> highlightTiles = new List<Vector2>();

    public GameObject destroyThisParticleWhenBuildingIsReady;
    public GameObject destroyThisParticleTooWhenBuildingIsReady;
    public GameObject destroyThisConstructionSiteWhenBuildingIsReady;

    /// <summary>
    /// Offset from the footprint center to the building origin's world position. For example, if
    /// the origin maps to (4,0,4) and the center is (5,0,4.5), this gives (-1,0,-0.5). Without a
    /// grid it uses transform.position, which Update keeps equal to the center.
    /// </summary>
    public Vector3 worldCenterOffset
    {
        get
        {
			if (microGrid)
			{
                return microGrid.GridToWorld(gridPosition) - worldCenterPos;
            }
            else
            {
				return transform.position - worldCenterPos;
            }
        }
    }

    public QuestSystem questSystem;


    /// <summary>
    /// Building types other than Unit always count as full. For a Unit building it compares the
    /// units stationed inside with maxUnits from the level 1 statistics, not the current level.
    /// </summary>
    public bool isFull
    {
        get
        {
            if (type == BuildingType.Unit)
            {
                int unitsInside = PlayerArmyInformation.GetUnitsInBuilding((int)ID);
                UnitBuildingInformation species = UnitBuildings.GetBuildingInformation((int)buildingID);
                int maxUnitCount = species.GetStatistics(1).maxUnits;

                // Only an exact match counts as full, so a count above the maximum reads as not
                // full.
                return  unitsInside == maxUnitCount;
            }
            else
            {
                return true;
            }
        }        
    }

    //Puts informtation into per building information
    public void SetVariables(ServerBuildingEntry input)
    {
        state = (BuildingState)input.state;
        ID = input.id;
        buildingID = input.buildingID;
    }

	/// <summary>
	/// Cached once found. Until then each access looks the texture up again, and if it is still
	/// missing it returns the "NotFound" resource without caching it.
	/// </summary>
	private Texture2D goldenArrow
	{
		get
		{
			if (goldenArrowSource) return goldenArrowSource;
			if (VillageAssetLinker.GetVillageGUITexture("goldenArrow") != null) goldenArrowSource = VillageAssetLinker.GetVillageGUITexture("goldenArrow");
			if (goldenArrowSource) return goldenArrowSource;
			return (Texture2D)Resources.Load("NotFound", typeof(Texture2D));
		}
	}

    /// <summary>
    /// Resolved on first access and cached per instance. Types without a table get "Building". If a
    /// table returns an empty name, the lookup repeats on every call.
    /// </summary>
    public string DisplayName
    {
        get
        {
            if (displayName == string.Empty)
            {
                if (type == BuildingType.Decoration)
                {
                    displayName = Decorations.GetDecorationInformation((int)buildingID).displayName;
                }
                else if (type == BuildingType.Unit)
                {
                    displayName = UnitBuildings.GetBuildingInformation((int)buildingID).displayName;
                }
                else if (type == BuildingType.Resource)
                {
                    displayName = ResourceBuildings.GetBuildingInformation((int)buildingID).displayName;
                }
                else
                {
                    displayName = "Building";
                }
            }
            
            return displayName;
        }
    }
    // Use this for initialization
    void Awake()
    {
        worldCenterPos = Vector3.zero;
        
        // FindGameObjectWithTag returns null when nothing carries the tag, so the chained
        // GetComponent would throw here.
        microGrid = GameObject.FindGameObjectWithTag("MicroGrid").GetComponent<MicroTestGrid>();
        
        //Constructs progress bar, then sets it to correct place
        progressBar.area = new Rect(0, 0, 80, 12);
        progressBar.display = true;
        progressBar.maxValue = 1f;
        progressBar.currentValue = 0f;
        progressBar.fillColor = Color.yellow;

        progressBar.area.width *= (GUIScaleHelper.GetScale().x);

        // Arrow size follows the same horizontal GUI scale as the bar width.
        arrowScale = GUIScaleHelper.GetScale().x;
    }

	// Use this for initialization
	void Start () 
    {
        // Read in DrawUI to hide the arrow while the quest list is open.
        questSystem = GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>();	        
        
        //Rendeder colliders, they may be missing from the loaded prefabs
        foreach (MeshFilter mesh in gameObject.GetComponentsInChildren<MeshFilter>())
        {
            GameObject child = mesh.gameObject;

            MeshCollider childCol =  child.AddComponent<MeshCollider>();
            childCol.sharedMesh = mesh.sharedMesh;
        }
        // Cached after the colliders are added. Renderers added to the hierarchy later are not
        // tinted by Update.
        renderers = gameObject.GetComponentsInChildren<Renderer>();
	}

    /// <summary>
    /// Projects worldCenterPos to the screen and centers the bar horizontally on it. Screen y is
    /// flipped because WorldToScreenPoint measures from the bottom and GUI measures from the top.
    /// For example, with center (400,300), Screen.height 768, width 120 and offset (0,20) at y
    /// scale 1.5, the result is x=340, y=498.
    /// </summary>
    private void CalculateProgresBarPosition(Vector3 worldPos)
    {
		try
		{
			// Exceptions, such as a missing main camera, are logged, and the bar keeps its
			// previous area.
			Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(worldCenterPos);      
           
			progressBar.area = new Rect(screenPos.x - progressBar.area.width/2 + progressBarOffset.x,  Screen.height - screenPos.y + (progressBarOffset.y*GUIScaleHelper.GetScale().y), progressBar.area.width, progressBar.area.height);
		}
		catch (Exception e)
		{
            UnityEngine.Debug.LogError(e.ToString());
		}
        
    }

    public void CalculateArrowPosition(Vector3 worldPos)
    {
		// One world unit above the center, so the arrow sits over the building instead of on it.
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(worldCenterPos + Vector3.up);

		// Texture-sized rectangle centered on that point. For a 64-pixel texture at scale 2, it is
		// 128 wide and starts 64 pixels left of the point.
		arrowScreenPos = new Rect(screenPos.x - goldenArrow.width * 0.5f * arrowScale, Screen.height - screenPos.y - goldenArrow.height * 0.5f * arrowScale, goldenArrow.width * arrowScale, goldenArrow.height * arrowScale);
    }

    /// <summary>
    /// True only on the frame Fire1 is pressed. Because DrawUI refreshes arrowScreenPos only while
    /// the building is at least half full, this otherwise tests the last rectangle computed.
    /// </summary>
    public bool MouseHitsArrow()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // Mouse y is flipped into GUI space to match arrowScreenPos.
            if (arrowScreenPos.Contains(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
            {                
                return true;
            }
        }
        return false;
    }

    public void DrawUI()
    {
        // The bar appears during construction, a production cycle or removal. Its buildTime comes
        // from the timer call Update made earlier in the same frame.
        if (inConstruction || state == BuildingState.InCycle || state == BuildingState.Removing)
        {
            CalculateProgresBarPosition(worldCenterPos);

            progressBar.maxValue = 1;
            progressBar.currentValue = GetProgressionPercentage();
            
            if (GlobalUIManager.someWindowIsOn == false)
            {
                progressBar.Draw();
            }
        }
        
        // The collect arrow is shown only for finished resource buildings that are not being
        // removed.
        if (type == BuildingType.Resource && inConstruction == false && state != BuildingState.Removing)
        {
            float currentCurrencyAmount = GetCollectedCurrency();
            // Level 1 statistics are used here regardless of level.
            ResourceBuildingStatistics stats = ResourceBuildings.GetStatistics(buildingID, 1);
            float maxCurrencyAmount = stats.maxAmount;

            

            // Float division: with a maximum of 100, 50 collected gives 0.5 and the arrow is
            // drawn. A maximum of 0 makes the ratio NaN or infinite.
            if (currentCurrencyAmount / maxCurrencyAmount >= 0.5f)
            {
                CalculateArrowPosition(worldCenterPos);

                if (questSystem.questListVisible == false && GlobalUIManager.someWindowIsOn == false)
                {
                    GUI.DrawTexture(arrowScreenPos, goldenArrow);
                }
            }
     
        }
    }


    /// <summary>
    /// Appends to both lists instead of replacing them, so it expects them empty.
    /// worldPositionSquares stays unshifted until SetGridPosition, and the ring stays empty until a
    /// rotation or move rebuilds it.
    /// </summary>
    public void InitializeSquares(List<Vector2> squares, uint buildingID)
    {
        this.buildingID = buildingID;
        foreach(Vector2 vec in squares)
        {
            this.squares.Add(vec);
            worldPositionSquares.Add(vec);
        }

        highlightTiles.Clear();
    }

    /// <summary>
    /// Applies that many clockwise quarter turns. Zero or negative counts do nothing, and 5 ends up
    /// the same as 1.
    /// </summary>
    public void Rotate(int rotation)
    {
        for (int i = 0; i < rotation; i++) Rotate90();
    }

    /// <summary>
    /// Maps (x,y) to (y,-x); for example (1,0) becomes (0,-1) and (0,1) becomes (1,0). Absolute
    /// tiles are turned about the grid origin, not about gridPosition, and SetGridPosition rebuilds
    /// them from squares.
    /// </summary>
    public void Rotate90()
    {
        rotation++;

        if (rotation > 3)
        {
            rotation = 0;
        }

        for (int i = 0; i < squares.Count; i++)
        {
            float newX = squares[i].y;
            float newY = -squares[i].x;
            squares[i] = new Vector2(newX, newY);
        }
        for (int i = 0; i < worldPositionSquares.Count; i++)
        {
            float newX = worldPositionSquares[i].y;
            float newY = -worldPositionSquares[i].x;
            worldPositionSquares[i] = new Vector2(newX, newY);
        }

        UpdateHighlight();
    }

    /// <summary>
    /// The ring check only excludes footprint tiles, so ring tiles shared by neighbours appear more
    /// than once. For example, a footprint of (0,0),(1,0) adds 7 neighbours per tile, giving 16
    /// entries for 12 distinct tiles.
    /// </summary>
    private void UpdateHighlight()
    {
        highlightTiles.Clear();
        foreach(Vector2 vec in worldPositionSquares)
        {
            highlightTiles.Add(vec);
        }
        for(int i = 0; i < worldPositionSquares.Count; i++)
        {
            AddSurroundingSquares(worldPositionSquares[i]);
        }
    }

    /// <summary>
    /// Add grid squares around the building grid tile
    /// </summary>
    private void AddSurroundingSquares(Vector2 vec)
    {
        if (IsThisHere(new Vector2(vec.x + 1, vec.y), false) == false) highlightTiles.Add(new Vector2(vec.x + 1, vec.y));
        if (IsThisHere(new Vector2(vec.x - 1, vec.y), false) == false) highlightTiles.Add(new Vector2(vec.x - 1, vec.y));
        if (IsThisHere(new Vector2(vec.x + 1, vec.y + 1), false) == false) highlightTiles.Add(new Vector2(vec.x + 1, vec.y + 1));
        if (IsThisHere(new Vector2(vec.x + 1, vec.y - 1), false) == false) highlightTiles.Add(new Vector2(vec.x + 1, vec.y - 1));
        if (IsThisHere(new Vector2(vec.x - 1, vec.y + 1), false) == false) highlightTiles.Add(new Vector2(vec.x - 1, vec.y + 1));
        if (IsThisHere(new Vector2(vec.x - 1, vec.y - 1), false) == false) highlightTiles.Add(new Vector2(vec.x - 1, vec.y - 1));
        if (IsThisHere(new Vector2(vec.x, vec.y + 1), false) == false) highlightTiles.Add(new Vector2(vec.x, vec.y + 1));
        if (IsThisHere(new Vector2(vec.x, vec.y - 1), false) == false) highlightTiles.Add(new Vector2(vec.x, vec.y - 1));
    }

    /// <summary>
    /// List.Contains compares with Vector2.Equals, which needs an exact component match, so the
    /// coordinates have to be whole numbers produced the same way.
    /// </summary>
    public bool IsThisHere(Vector2 pos, bool checkHighlight)
    {
        if (checkHighlight)
        {
            return highlightTiles.Contains(pos);
        }
        return worldPositionSquares.Contains(pos);
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the object pinned to the footprint center every frame.
        transform.position = worldCenterPos;

        if (highlighted == false){
		
		    // While this building is the one being moved in edit mode, it pulses red over occupied
		    // tiles and green over free ones. Decorations also test against roads first; if that
		    // check passes they fall through to the plain reservation check.
		    if (GlobalUIManager.microVillageUI.editMode && GlobalUIManager.microVillageUI.moveHouseScript == this){
                if (type == BuildingType.Decoration && microGrid.IsAnyOfTheseSquaresReservedIncludingRoads(worldPositionSquares.ToArray())){
					
					foreach(Renderer renderer in renderers)
					{
						// The pulse ranges from 0.2 to 0.4 with a period of about 2.5 seconds. At
						// 0.3, red adds 0.42, giving an r value of about 0.92. Using
						// renderer.material gives each renderer its own material instance.
						float pulse = 0.3f + Mathf.Sin(Time.time * 2.5f) / 10f;
				        renderer.material.color = Color.gray + Color.red * 1.4f * pulse;

					}

	            }
                else if (microGrid.IsAnyOfTheseSquaresReserved(worldPositionSquares.ToArray()))
                {
                    foreach (Renderer renderer in renderers)
                    {
                        float pulse = 0.3f + Mathf.Sin(Time.time * 2.5f) / 10f;
                        renderer.material.color = Color.gray + Color.red * 1.4f * pulse;
                    }
                }
                else
                {
                    foreach (Renderer renderer in renderers)
                    {
                        float pulse = 0.3f + Mathf.Sin(Time.time * 2.5f) / 10f;
                        renderer.material.color = Color.gray + Color.green * 1.3f * pulse;
                    }
                }
                

            }
            else
            {
                // Full buildings, which include every non-Unit type, show plain gray. Unit
                // buildings with room left are shown 0.2 brighter.
                if (isFull) //empty buildings are highlighted 
                {
                    foreach (Renderer renderer in renderers)
                    {
                        renderer.material.color = Color.gray + 0.0f * Color.white;
                    }
                }
                else
                {
                    foreach (Renderer renderer in renderers)
                    {
                        renderer.material.color = Color.gray + 0.2f * Color.white;
                    }
                }           
                

            }
        }
        else
        {
			foreach(Renderer renderer in renderers)
			{
				float pulse = 0.3f + Mathf.Sin(Time.time * 2.5f) / 10f;
				renderer.material.color = Color.gray + Color.white * pulse;
				highlighted = false;
			}

        }

        //Construction and building systems

        //CHECK, Resource building started pumping
        if (type == BuildingType.Resource && inConstruction == false && ResourceBuildings.GetStatistics(buildingID, level) != null && GetCollectedCurrency() == (int)ResourceBuildings.GetStatistics(buildingID, 1).maxAmount)
        {
            state = BuildingState.RewardWaiting;
        }

        // Runs every frame while a decoration is Ready. Destroyed objects then compare equal to
        // null, so each Destroy call is made at most once.
        if (type == BuildingType.Decoration && state == BuildingState.Ready)
        {
            if (destroyThisParticleWhenBuildingIsReady != null)
            {
                UnityEngine.Object.Destroy(destroyThisParticleWhenBuildingIsReady);
            }
            if (destroyThisParticleTooWhenBuildingIsReady != null)
            {
                UnityEngine.Object.Destroy(destroyThisParticleTooWhenBuildingIsReady);
            }
            if (destroyThisConstructionSiteWhenBuildingIsReady != null)
            {
                UnityEngine.Object.Destroy(destroyThisConstructionSiteWhenBuildingIsReady);
            }
        }

        //_After construction
        if (inConstruction)
        {
            ServerBuildingEntry newBuilding;
            Buildings.GetBuilding(ID, out newBuilding);

            //Remove building if Remove time is over
            if (state == BuildingState.Removing)
            {
                // The Removing case below removes this building (not the UI's selected one) once
                // less than one second remains.

            }
            else
            {
                // Negative spans also pass this check, so an overdue building finishes on its
                // first frame.
                if (this.GetBuildingTimeLeft().TotalSeconds < 1)
                {
                    firstConstruction = false;
                    GlobalUIManager.finishNow.display = false;
                    GlobalUIManager.someWindowIsOn = false;

                    //building is ready, it is not under construction anymore
                    inConstruction = false;
                    UnityEngine.Debug.Log("BUILDING IS READY");
                    // The Ready state is sent to Buildings, while the local state keeps its old
                    // value until it is re-read below.
                    Buildings.ChangeBuildingState(this.ID, (byte)BuildingState.Ready);
                    if (type != BuildingType.Decoration)
                    {
                        GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>().houseInconstruction = false;
                    }
                    else
                    {
                        // inConstruction is already false for this building, so it is left out of
                        // the count; the flag is cleared only when no other tagged building is
                        // still being built.
                        int buildingsInConstruction = 0;
                        foreach (GameObject house in GameObject.FindGameObjectsWithTag("VillageBuilding"))
                        {
                            if (house.GetComponent<HouseScript>() != null && house.GetComponent<HouseScript>().inConstruction)
                            {
                                buildingsInConstruction++;
                            }
                        }
                        UnityEngine.Debug.Log("buildings in construction: " + buildingsInConstruction);
                        if (buildingsInConstruction == 0)
                        {
                            GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>().houseInconstruction = false;
                        }
                    }

                    //Remove construction particle
                    if (type != BuildingType.Decoration)
                    {
                        // Every object tagged ConstructionSite is destroyed, not only the one
                        // belonging to this building.
                        GameObject[] constructionSite = GameObject.FindGameObjectsWithTag("ConstructionSite");

                        for (int i = 0; i < constructionSite.Length; i++)
                        {
                            UnityEngine.Object.Destroy(constructionSite[i]);
                        }
                    }

                    UnityEngine.Object.Destroy(destroyThisParticleWhenBuildingIsReady);
                    UnityEngine.Object.Destroy(destroyThisParticleTooWhenBuildingIsReady);
                    //Instantiate particle
                    buildingReadyParticlePrefab = VillageAssetLinker.GetVillageParticle("buildingReady");
                    // The completion particle is placed at the footprint center.
                    GameObject buildingReadyParticle = (GameObject)Instantiate(buildingReadyParticlePrefab);
                    buildingReadyParticle.transform.position = worldCenterPos;
					
                    UnityEngine.Debug.Log(level.ToString());
                    FlurryAgent.Instance.logBuildingCompleted((int)buildingID);

                    // state still holds its pre-completion value here, so this matches a freshly
                    // built Unit building. It starts with maxUnits stationed, and isFull reads
                    // true.
                    if (type == BuildingType.Unit && state == BuildingState.InConstruction)
                    {
                        PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation((int)buildingID).unitID, (int)ID, UnitBuildings.GetStatistics(buildingID, 1).maxUnits);
                        
                        PlayerArmyInformation.CheckQuestUnitStuff(UnitBuildings.GetBuildingInformation((int)buildingID).unitID);
                    }

                    // Else-if on ordered tutorial states: only the first threshold that is not yet
                    // passed advances.
                    if (TutorialAgent.state <= TutorialState.BUILD_CATBASKET_POPUP)
                    {
                        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0 , null);
                        TutorialAgent.SetState(TutorialState.BUILD_CATBASKET_POPUP);
                    }
                    else if (TutorialAgent.state <= TutorialState.START_COMBAT_POPUP)
                    {
                        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                        TutorialAgent.SetState(TutorialState.START_COMBAT_POPUP);
                    }
                    else if (TutorialAgent.state <= TutorialState.TRAIN_MORE_CATS_POPUP)
                    {

                        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                        TutorialAgent.SetState(TutorialState.TRAIN_MORE_CATS_POPUP);
                    }

					if (type == BuildingType.Resource )
					{
						if (level == 1){
							
							// Quest events are sent only for a level 1 building.
							QuestComInterface.SendEvent(QuestComInterface.GameEvent.RESOURCEBUILDING_READY, (int)buildingID, 1);
						}
					}
                    else if (type == BuildingType.Unit && level == 1)
                    {
                        QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY, (int)buildingID, 1);
                    }

                    // Fetched again after ChangeBuildingState so that state below is taken from
                    // the entry's current value.
                    Buildings.GetBuilding(ID, out newBuilding);

                    if (newBuilding != null)
                    {
                        state = (BuildingState)newBuilding.state;

                        //Change bar to resource bar, if it is resource building and not yet collected
                        if (type == BuildingType.Resource)
                        {
                            state = BuildingState.Ready;//Must change to Ready, otherwise this resource building will not open correct popup (in ProduceCurrencyState)
                            // The action bar is rebuilt only if it already shows this kind of
                            // panel and the tutorial is finished.
                            if (GlobalUIManager.actionBarScript.barState == ActionBarState.Resource && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
                            {
                                GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource, 0, this);
                            }
                        }
                        else if (type == BuildingType.Unit)
                        {
                            if (GlobalUIManager.actionBarScript.barState == ActionBarState.Unit && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
                            {
                                GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit, UnitBuildings.GetBuildingInformation((int)buildingID).unitID, this);
                            }
                        }

                    }

                }

            }
        }

        //_Different building states
        switch (state)
        {
            //_Building is in building cycle, it is producing units or money
            case BuildingState.InCycle:
                ServerBuildingEntry newBuilding;
                Buildings.GetBuilding(ID, out newBuilding);

                // GetTimeLeft measures the production cycle, not construction; see
                // GetBuildingTime.
                if (this.GetTimeLeft().TotalSeconds < 1)
                {
                    GlobalUIManager.finishNow.display = false;
                    GlobalUIManager.someWindowIsOn = false;

                    if (type == BuildingType.Unit)
                    {
                        // The switch has already chosen its case for this frame, so the reward is
                        // collected by the RewardWaiting case on the next Update.
                        state = BuildingState.RewardWaiting;
                        Buildings.ChangeBuildingState(ID, (byte)state);
                        UnityEngine.Debug.Log("BarChanged");

                        if (GlobalUIManager.actionBarScript.barState == ActionBarState.Unit && GlobalUIManager.actionBarScript.selectedHouseScript == this && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
                        {
                            GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit, UnitBuildings.GetBuildingInformation((int)buildingID).unitID, this);
                        }
                    }
                    else if (type == BuildingType.Resource)
                    {
                        state = BuildingState.Ready;
                    }

                    // Destroys the first object found with the produceParticle tag, which is not
                    // necessarily this building's.
                    Destroy(GameObject.FindGameObjectWithTag("produceParticle"));

                }
                break;
            //_Building has reward ready to claim
            case BuildingState.RewardWaiting:
                //Collect units, when this building was ready
                if (type == BuildingType.Unit)
                {
                    UnityEngine.Debug.Log("CollectReward for units");
                    Buildings.CollectUnits(ID);

                    PlayerArmyInformation.CheckQuestUnitStuff(UnitBuildings.GetBuildingInformation((int)buildingID).unitID);

                    Buildings.ChangeBuildingState(ID, (byte)BuildingState.Ready);
                    state = BuildingState.Ready;

                    // Units already inside plus units queued in the current cycle.
                    int unitCount = PlayerArmyInformation.GetUnitsInBuilding((int)ID) + Buildings.CycleNumber(ID);
                    int maxUnits = UnitBuildings.GetBuildingInformation((int)buildingID).GetStatistics(1).maxUnits;
                    if (TutorialAgent.state <= TutorialState.TRAIN_COMPLETE_POPUP && unitCount == maxUnits && buildingID == 1 && type == BuildingType.Unit)
                    {
                        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                        TutorialAgent.SetState(TutorialState.TRAIN_COMPLETE_POPUP);
                    }
                }

                break;
                //_Building is pending will be removed, removing will be visible as a progress bar
            case BuildingState.Removing:
                ServerBuildingEntry currentBuilding;
                Buildings.GetBuilding(ID, out currentBuilding);

                // With state Removing, GetBuildTime returns the remove time, so this counts down
                // the removal.
                if (this.GetBuildingTimeLeft().TotalSeconds < 1)
                {
                    GlobalUIManager.finishNow.display = false;

                    GlobalUIManager.someWindowIsOn = false;

		            UnityEngine.Debug.Log("3. remove");
			        // Grid tiles are freed and the server entry is removed before the object is
			        // destroyed; Destroy takes effect at the end of the frame.
			        GlobalUIManager.microVillageUI.testGrid.UnReserve(worldPositionSquares);
		            Buildings.RemoveBuilding(ID);
                    //_COMBAT: COLLAPSE SOUND
                    Fabric.EventManager.Instance.PostEvent("CombatCastleCollapse", null);
                    GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
					
                    Destroy(this.gameObject);
                }
                break;
        }

    }

    public int GetUnitProduceSpeed()
    {
        UnitBuildingInformation species = UnitBuildings.GetBuildingInformation((int)buildingID);
        return species.unitProduceSpeed;
    }

    /// <summary>
    /// Level 1 statistics, matching isFull and the amount added on completion.
    /// </summary>
    public int GetMaxUnits()
    {
        return UnitBuildings.GetStatistics(buildingID, 1).maxUnits;
    }

    /// <summary>
    /// Returns seconds, and GetTimeLeft multiplies by 1000. For example, a produce speed of 30, a
    /// maximum of 5 and a request for 8 clamp to 5, giving 150. Other types return 0, so their
    /// cycle ends once the current time passes modified.
    /// </summary>
    public int GetBuildingTime(int unitCount)
    {
        int buildingTime = 0;

        //Get buildingtime
        ServerBuildingEntry newBuilding;
        Buildings.GetBuilding(ID, out newBuilding);

        if (type == BuildingType.Unit)
        {
            UnitBuildingInformation species = UnitBuildings.GetBuildingInformation((int)buildingID);
            int unitProduceSpeed = species.unitProduceSpeed;
            int maxUnitCount = UnitBuildings.GetStatistics(buildingID, 1).maxUnits;

            if (unitCount > maxUnitCount)
            {
                unitCount = maxUnitCount;
            }
            buildingTime = unitCount * unitProduceSpeed;
        }
        return buildingTime;
    }

    /// <summary>
    /// True while a resource building is still below its level 1 maximum.
    /// </summary>
    public bool IsCollectingCurrency()
    {
        if (type == BuildingType.Resource && GetCollectedCurrency() < (int)ResourceBuildings.GetStatistics(buildingID, 1).maxAmount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Integer division: a maximum of 101 switches this on at 50 collected.
    /// </summary>
    public bool IsAutoCollectOn()
    {
        if (type == BuildingType.Resource && GetCollectedCurrency() >= (int)ResourceBuildings.GetStatistics(buildingID, 1).maxAmount / 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Derived from elapsed whole seconds since the entry was last modified, divided by the
    /// seconds-per-unit rate. For example, now 125,900 ms and modified 100,400 ms give 125-100=25
    /// seconds, which at 5 seconds per unit is 5 units. It is capped at the maximum, and a missing
    /// entry, a non-resource type or a zero rate give 0.
    /// </summary>
    public int GetCollectedCurrency()
    {
        //Get building from list
        int collectedCurrency = 0;
        ServerBuildingEntry newBuilding;
        Buildings.GetBuilding(ID, out newBuilding);
        if (newBuilding != null)
        {
            if (type == BuildingType.Resource)
            {
                //Producing speed per second
                int producingSpeed = (int)ResourceBuildings.GetStatistics(buildingID, 1).generatingSpeed;
                int maxAmount = (int)ResourceBuildings.GetStatistics(buildingID, 1).maxAmount;

                int elapsedTime = (int)(TimeHandler.CurrentMilliseconds / 1000 - newBuilding.modified / 1000);

                if (producingSpeed > 0)
                {
                    collectedCurrency = elapsedTime / producingSpeed;
                }
                if (collectedCurrency > maxAmount)
                {
                    collectedCurrency = maxAmount;
                }

            }
        }

        return collectedCurrency;
    }

    /// <summary>
    /// Uses float division, so partial units count. For example, 25 seconds at 5 seconds per unit
    /// is 5 collected, and with a maximum of 100 this returns 95×5=475 seconds. It returns 0 once
    /// collected reaches the maximum.
    /// </summary>
    public int GetCollectionTimeLeft()
    {
        float collectedCurrency = 0;
        ServerBuildingEntry newBuilding;
        Buildings.GetBuilding(ID, out newBuilding);

        if (newBuilding != null)
        {
            if (type == BuildingType.Resource)
            {
                //Producing speed per second
                float producingSpeed = ResourceBuildings.GetStatistics(buildingID, 1).generatingSpeed;
                float maxCurrencyAmount = ResourceBuildings.GetStatistics(buildingID, 1).maxAmount;


                int elapsedTime = (int)(TimeHandler.CurrentMilliseconds / 1000 - newBuilding.modified / 1000);

                if (producingSpeed > 0)
                {
                    collectedCurrency = elapsedTime / producingSpeed;
                }

                if (collectedCurrency > maxCurrencyAmount)
                {
                    return 0;
                }
                else
                {
                    return (int)((maxCurrencyAmount - collectedCurrency) * producingSpeed);
                }
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Finish time is modified plus the cycle duration, both read as milliseconds since the Unix
    /// epoch, minus now. The result is negative after the finish time. As a side effect it stores
    /// the cycle duration in buildTime.
    /// </summary>
    public TimeSpan GetTimeLeft()
    {
        ServerBuildingEntry newBuilding;
        Buildings.GetBuilding(ID, out newBuilding);

        if (newBuilding != null)
        {
            buildTime = GetBuildingTime(newBuilding.cycleNumber) * 1000;

            DateTime serverSideFinishTime = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

            serverSideFinishTime = serverSideFinishTime.AddMilliseconds(newBuilding.modified + (ulong)buildTime);

            DateTime now = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

            now = now.AddMilliseconds(TimeHandler.CurrentMilliseconds);

            return serverSideFinishTime - now;
        }
        else
        {
            return new TimeSpan(0);
        }
    }


    /// <summary>
    /// Same calculation as GetTimeLeft, but the duration comes from GetBuildTime, which depends on
    /// type and state. It also stores that duration in buildTime for the progress bar.
    /// </summary>
    public TimeSpan GetBuildingTimeLeft()
    {
        ServerBuildingEntry newBuilding;
        Buildings.GetBuilding(ID, out newBuilding);

        if (newBuilding != null)
        {
            buildTime = GetBuildTime();

            System.DateTime serverSideFinishTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

            serverSideFinishTime = serverSideFinishTime.AddMilliseconds(newBuilding.modified + (ulong)buildTime);

            System.DateTime now = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

            now = now.AddMilliseconds(TimeHandler.CurrentMilliseconds);

            return serverSideFinishTime - now;
        }
        else
        {
            return new System.TimeSpan(0);
        }
    }

    /// <summary>
    /// Table times are in seconds and are returned in milliseconds; for example, 60 becomes 60000.
    /// Only the InConstruction and Removing states of Unit, Resource and Decoration read a table.
    /// Every other combination returns the initial value.
    /// </summary>
    private long GetBuildTime()
    {
        long time = 999999;

        if (type == BuildingType.Unit)
        {
            if (state == BuildingState.InConstruction)
            {
                time = UnitBuildings.GetStatistics(buildingID, level).buildingTime;
                time *= 1000;
            }
            else if (state == BuildingState.Removing)
            {
                time = UnitBuildings.GetBuildingInformation((int)buildingID).removeTime;
                time *= 1000;
            }

        }
        if (type == BuildingType.Resource)
        {
            if (state == BuildingState.InConstruction)
            {
                time = ResourceBuildings.GetStatistics(buildingID, level).buildingTime;
                time *= 1000;
            }
            else if (state == BuildingState.Removing)
            {
                time = ResourceBuildings.GetBuildingInformation((int)buildingID).removeTime;
                time *= 1000;
            }
        }

        if (type == BuildingType.Decoration)
        {
			if (state == BuildingState.InConstruction){
				time = Decorations.GetDecorationInformation((int)buildingID).buildingTime;
				time *= 1000;
			}
			else if (state == BuildingState.Removing)
			{
				time = Decorations.GetDecorationInformation((int)buildingID).removeTime;
				time *= 1000;	
			}
        }
        else if (type == BuildingType.Ability)
        {
            if (inConstruction)
            {
                time = 999999;

            }
            else
            {
                time = 999999;
            }
        }
        else if (type == BuildingType.MageTower)
        {
            if (inConstruction)
            {
                time = 999999;
            }
            else
            {
                time = 999999;
            }
        }
        return time;
    }

    /// <summary>
    /// Stores the caller's list itself, so later rotations change that list too.
    /// worldPositionSquares is not refreshed until SetGridPosition.
    /// </summary>
    public void SetSquares(List<Vector2> tiles)
    {
        squares = tiles;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<Vector2> GetSquares()
    {
        return squares;
    }

    /// <summary>
    /// Rebuilds absolute tiles, the ring and the center from squares. For example, offsets
    /// (0,0),(1,0),(0,1) at (5,7) give (5,7),(6,7),(5,8). It needs microGrid from Awake.
    /// </summary>
    public void SetGridPosition(Vector2 position)
    {
        gridPosition = position;
        worldPositionSquares.Clear();

        for (int i = 0; i < squares.Count; i++)
        {
            worldPositionSquares.Add(new Vector2(squares[i].x + position.x, squares[i].y + position.y));
        }

        UpdateHighlight();

        //=====================================WorldCenterPos stuff=============================

        Vector3 sum = Vector3.zero;

        foreach (Vector2 vec in worldPositionSquares)
        {
            sum += microGrid.GridToWorld(vec);
        }
		
		if (type == BuildingType.Unit && buildingID == 2)
		{
			UnityEngine.Debug.Log("Sum: " +sum);
		}
		
		if (type == BuildingType.Unit && buildingID == 2)
		{
			UnityEngine.Debug.Log("Jaetaan: " +worldPositionSquares.Count);
		}
		
        // With no squares the count is 0, and the float division leaves NaN components in
        // worldCenterPos.
        sum /= worldPositionSquares.Count;
		if (type == BuildingType.Unit && buildingID == 2)
       	{
			UnityEngine.Debug.Log("Result: " +sum);
		}
		worldCenterPos = sum;
    }

    public Vector2 GetPosition()
    {
        return gridPosition;
    }

    /// <summary>
    /// Uses buildTime from the last timer call. For example, modified 100000, buildTime 60000 and
    /// now 130000 leave finishTime 30000 and elapsed 30000, so the result is 0.5. A missing entry
    /// gives 0.
    /// </summary>
    public float GetProgressionPercentage()
    {
        ServerBuildingEntry newBuilding = null;
        Buildings.GetBuilding(ID, out newBuilding);
		
        if (newBuilding != null)
        {
			var serverModifiedTime = newBuilding.modified;				
			long finishTime = (long)(serverModifiedTime + (ulong)buildTime) - (long)TimeHandler.CurrentMilliseconds;	//Time when unit is ready - current time
		
			if (finishTime <= 0)
			{
				//Time has passed, unit is ready
				return 1.0f;
			}
            else
            {
				long elapsedTime = buildTime - finishTime;
                return elapsedTime / (float)buildTime;
            }
        }
		else
        {
            return 0f;
        }
    }
}
