/*
 * Drives one tile of the action bar: it draws the tile, plays a press animation and then runs the
 * action chosen by its button type. A press only sets `pressed`. `UpdateButton`, called each
 * frame, grows the rectangle until it hits a limit, shrinks it back, restores the saved rectangle
 * and only then calls `LaunchButtonLogic`. That method switches on `buttonType` to a handler, most
 * of which first check `TutorialAgent.state` before acting. Handlers read and change the shared
 * `selectedHouseScript` and reach other UI through `GlobalUIManager` statics. `DrawButton` reads
 * the same house to show unit counts, collectable currency or a timer.
 */
using UnityEngine;
using System;

/// <summary>
/// Tiles sort by `buttonType`, so the action bar's order follows the order of the enum's values.
/// </summary>
public class ActionTile : IComparable<ActionTile> {

    public Texture2D texture;
    /// <summary>
    /// Set from outside to start the press animation; `UpdateButton` clears it once the grow phase
    /// reaches a limit.
    /// </summary>
    public bool pressed = false;
    /// <summary>
    /// True during the second half of the press animation, when the rectangle shrinks back before
    /// the action runs.
    /// </summary>
    bool buttonShrinking;
    public Rect rectangle;
    public float hidePercents;
    public string text;
    /// <summary>
    /// Rectangle saved at the first animated frame and restored when shrinking ends, so the tile
    /// returns exactly to its layout slot.
    /// </summary>
    Rect storedPositionBeforeAnimation;
    bool positionStored;

    
    /// <summary>
    /// When false, `UpdateButton` drops any press, so the tile still draws but never runs its
    /// action.
    /// </summary>
    public bool enabled = true;

    /// <summary>
    /// While true, presses are dropped in the same way as when the tile is disabled.
    /// </summary>
    public bool currentlyInAnimation;

	public ActionBarButtonType buttonType;

    /// <summary>
    /// House the tile acts on; handlers for Unit, Resource, SpeedUp, Move, Delete and Info read it
    /// without a null check.
    /// </summary>
    public HouseScript selectedHouseScript;
    public System.TimeSpan hideShowTimer;
	
	/// <summary>
	/// Only passed on to the buy menu by `InfoButton`.
	/// </summary>
	public int unitID;

    public ActionTile() {
    }

    /// <summary>
    /// Enum subtraction yields an int: negative, zero or positive as this tile's type comes before,
    /// equals or follows the other's.
    /// </summary>
    public int CompareTo(ActionTile other) {
        return buttonType - other.buttonType;
    }

    /// <summary>
    /// Builds the SpeedUp caption from the time left. Construction and removal use the build timer,
    /// a running cycle uses the cycle timer, and any other state keeps a zero span.
    /// </summary>
    string GetTimeString(HouseScript houseScript) {

        System.TimeSpan buildTime = new System.TimeSpan();

        if (houseScript.state == BuildingState.InConstruction) {
            buildTime = houseScript.GetBuildingTimeLeft();
        }
        else if (houseScript.state == BuildingState.Removing) {
            buildTime = houseScript.GetBuildingTimeLeft();
        }
        else if (houseScript.state == BuildingState.InCycle) {
            buildTime = houseScript.GetTimeLeft();
        }

        string time = string.Empty;

        // Hours appear only when nonzero and without padding. For example, 1 h 5 min 7 s gives
        // "1:05:07", while 42 s alone gives "42".
        if ((int)buildTime.TotalHours != 0) {
            time += ((int)buildTime.TotalHours).ToString() + ":";
        }

        // Minutes get a leading zero and a trailing colon, so 3 min 0 s builds "03:" here and
        // becomes "03:00" below.
        if (buildTime.Minutes != 0) {
            if (buildTime.Minutes < 10) {
                time += "0";
            }

            time += buildTime.Minutes.ToString();
            time += ":";
        }

        if (buildTime.Seconds != 0) {
            if (buildTime.Seconds < 10) {
                time += "0";
            }

            time += buildTime.Seconds.ToString();
        }

        // A zero seconds part is written as "00" so the string never ends on a bare colon.
        if (buildTime.Seconds == 0) {
            time += "00";
        }

        return time;
    }

	/// <summary>
	/// Call once per frame. The grow and shrink step is 120 pixels per second scaled by frame time,
	/// about 2 pixels per frame at 60 fps. Limits come from the group rectangle and the button size
	/// plus spacing.
	/// </summary>
	public void UpdateButton(Rect groupRectangle, int buttonWidth, int buttonHeight, int spacing) {

		if (enabled && ! currentlyInAnimation) {
		        float button_speed_multiplier = 120.0f;
		        float grid_speed = button_speed_multiplier * Time.deltaTime;

		        if (pressed) {
		            // The rectangle is stored only once per press, so later frames don't overwrite
		            // it with an already enlarged rectangle.
		            if (positionStored == false) {
		                storedPositionBeforeAnimation = new Rect(rectangle);
		                positionStored = true;
		            }

		            // The tile grows evenly around its centre: it moves up and left by one step
		            // and widens by two.
		            rectangle.x -= grid_speed;
		            rectangle.y -= grid_speed;
		            rectangle.width += grid_speed * 2.0f;
		            rectangle.height += grid_speed * 2.0f;

		            // Whichever limit is hit first (left or top edge, group height, or button
		            // width plus spacing) clamps that side and switches to shrinking.
		            if (rectangle.x < 0.0f) {
		                rectangle.x = 0.0f;
		                buttonShrinking = true;
		                pressed = false;
		            }

		            if (rectangle.y < 0.0f) {
		                rectangle.y = 0.0f;
		                buttonShrinking = true;
		                pressed = false;
		            }

		            if (rectangle.height > groupRectangle.height) {
		                rectangle.height = groupRectangle.height;
		                buttonShrinking = true;
		                pressed = false;
		            }

		            if (rectangle.width > buttonWidth + spacing) {
		                rectangle.width = buttonWidth + spacing;
		                buttonShrinking = true;
		                pressed = false;
		            }
		        }

		        // Shrinking mirrors growth. It ends when the tile moves past the spacing offset or
		        // falls below the nominal button size; then the stored rectangle is restored and
		        // the action runs.
		        if (buttonShrinking) {
		            rectangle.x += grid_speed;
		            rectangle.y += grid_speed;

		            rectangle.width -= grid_speed * 2.0f;
		            rectangle.height -= grid_speed * 2.0f;

		            if (rectangle.x > spacing) {
		                buttonShrinking = false;
		                rectangle = new Rect(storedPositionBeforeAnimation);
		                positionStored = false;
		                LaunchButtonLogic();
		            }

		            if (rectangle.y > spacing) {
		                buttonShrinking = false;
		                rectangle = new Rect(storedPositionBeforeAnimation);
		                positionStored = false;
		                LaunchButtonLogic();
		            }

		            if (rectangle.width < buttonWidth) {
		                buttonShrinking = false;
		                rectangle = new Rect(storedPositionBeforeAnimation);
		                positionStored = false;
		                LaunchButtonLogic();
		            }

		            if (rectangle.height < buttonHeight) {
						buttonShrinking = false;
		                rectangle = new Rect(storedPositionBeforeAnimation);
		                positionStored = false;
		                LaunchButtonLogic();
		            }
		        }
		}
		else {
			// A press that arrives while disabled or animating is discarded, not queued.
			pressed = false;
		}
    }

    /// <summary>
    /// Draws the texture first, then any count or amount label in the middle band and the caption
    /// in the bottom quarter, all scaled to the current (possibly animated) rectangle.
    /// </summary>
    public void DrawButton(GUISkin skin) {
            GUI.DrawTexture(rectangle, texture);

            bool buildingIsFull = false;

            if (buttonType == ActionBarButtonType.Unit) {
                ServerBuildingEntry server_building;

                if (Buildings.GetBuilding(selectedHouseScript.ID, out server_building)) {
                    // Queued training cycles from the server entry count as units, so a building
                    // is shown full as soon as its queue fills it. The label is skipped when the
                    // building has no server entry.
                    int unitCount = PlayerArmyInformation.GetUnitsInBuilding((int)selectedHouseScript.ID) + server_building.cycleNumber;
                    // Capacity is always read from level 1 statistics.
                    int building_max_units = UnitBuildings.GetBuildingInformation((int)selectedHouseScript.buildingID).GetStatistics(1).maxUnits;
                    buildingIsFull = unitCount >= building_max_units;

                    UtilityUI.DropShadowLabel(new Rect(rectangle.x, rectangle.y + rectangle.height * 0.45f, rectangle.width, rectangle.height * 0.3f), unitCount + "/" + building_max_units, Color.black, skin.GetStyle("ActionTileText"));
                }
            }
            else if (buttonType == ActionBarButtonType.Resource) {
                
                // Collectable currency is hidden while the resource building is still under
                // construction.
                if (selectedHouseScript.state != BuildingState.InConstruction) {
                    UtilityUI.DropShadowLabel(new Rect(rectangle.x + 10, rectangle.y + rectangle.height * 0.45f, rectangle.width, rectangle.height * 0.3f), "+" + selectedHouseScript.GetCollectedCurrency(), Color.black, skin.GetStyle("ActionTileText"));
                }
            }

            // Caption row: starts three quarters down the tile and is a fixed 24 pixels high.
            Rect rect = new Rect(rectangle.x, rectangle.y + rectangle.height * 0.75f, rectangle.width, 24);

            if (buttonType == ActionBarButtonType.Resource) {
                UtilityUI.DropShadowLabel(rect, "Collect", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Delete) {
                UtilityUI.DropShadowLabel(rect, "Remove", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Move) {
                UtilityUI.DropShadowLabel(rect, "Move", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Unit) {
                if (buildingIsFull) {
                    UtilityUI.DropShadowLabel(rect, "Full", Color.black, skin.GetStyle("ActionTileText"));
                }
                else {
                    // For a unit building with room, the caption becomes the unit cost with a coin
                    // icon and is drawn without a drop shadow.
                    GUIContent unitCostContent = new GUIContent(UnitBuildings.GetBuildingInformation(selectedHouseScript.buildingID).unitCost.ToString(), VillageAssetLinker.GetVillageGUITexture("coin"));

                    GUI.Label(new Rect(rectangle.x, rectangle.y + rectangle.height * 0.75f, rectangle.width, 24), unitCostContent, skin.GetStyle("ActionTileText"));
                }
            }
            else if (buttonType == ActionBarButtonType.Build) {
                UtilityUI.DropShadowLabel(rect, "Market", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.MoreGames) {
                UtilityUI.DropShadowLabel(rect, "More Fun", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Map) {
                UtilityUI.DropShadowLabel(rect, "Fight", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.SpeedUp) {
                UtilityUI.DropShadowLabel(rect, this.GetTimeString(selectedHouseScript), Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Info) {
                UtilityUI.DropShadowLabel(rect, "Info", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Army)
            {
                UtilityUI.DropShadowLabel(rect, "My Pets", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.Deselect)
            {
                UtilityUI.DropShadowLabel(rect, "Close", Color.black, skin.GetStyle("ActionTileText"));
            }
            else if (buttonType == ActionBarButtonType.NewMap)
            {
                UtilityUI.DropShadowLabel(rect, "Fight", Color.black, skin.GetStyle("ActionTileText"));
            }
    }

    /// <summary>
    /// Runs once at the end of the press animation. Every type except Resource posts the OK sound
    /// event before its handler.
    /// </summary>
    void LaunchButtonLogic() {
        switch (buttonType) {
            case ActionBarButtonType.Map:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                MapButton();
                // Scene-leaving and house-changing actions clear the action bar's selected house
                // afterwards; Resource, Unit, Info, Army, Deselect and NewMap keep it.
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            case ActionBarButtonType.MoreGames:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                MoreGames();
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            case ActionBarButtonType.Build:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                BuildButton();
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            // Resource collection runs without the OK sound.
            case ActionBarButtonType.Resource:
                CollectButton();
                break;

            case ActionBarButtonType.Unit:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");

                TrainButton();
                break;

            case ActionBarButtonType.Move:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                MoveHouseButton();
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            case ActionBarButtonType.Delete:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                Delete();
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            case ActionBarButtonType.SpeedUp:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                SpeedUpButton();
                GlobalUIManager.actionBarScript.selectedHouseScript = null;
                break;

            case ActionBarButtonType.Info:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                InfoButton();
                break;

            case ActionBarButtonType.Army:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                ArmyButton();
                break;

            case ActionBarButtonType.Deselect:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                Deselect();
                break;

            case ActionBarButtonType.NewMap:
                Fabric.EventManager.Instance.PostEvent("UiOkButton");
                NewMap();
                break;
        }
    }

    /// <summary>
    /// Finds the object tagged "Applifier" and shows its featured-games view.
    /// </summary>
    void MoreGames() {
        GameObject moregames = GameObject.FindWithTag("Applifier");

        ApplifierLoader loader = moregames.GetComponent<ApplifierLoader>();

        loader.showFeaturedGames();
    }

    /// <summary>
    /// Leaves the village only when the tutorial is at a map-selection step or finished; any other
    /// state ignores the press. The two map steps advance to their matching combat-selection steps.
    /// </summary>
    void MapButton() {

        if (TutorialAgent.state == TutorialState.SELECT_MAP || TutorialAgent.state == TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT || TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

            if (TutorialAgent.state == TutorialState.SELECT_MAP) {
                TutorialAgent.SetState(TutorialState.SELECT_FIRST_COMBAT);
            }
            else if (TutorialAgent.state == TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT) {
                TutorialAgent.SetState(TutorialState.SELECT_SECOND_COMBAT);
            }

            Debug.Log("NewWorldMapScene");

            // The loading screen is flagged and drawn once immediately so it is visible before the
            // scene load starts; the analytics exit and session end are logged first.
            FlurryAgent.Instance.logVillageExit();
            Debug.Log("Loading Screen set on: " + GlobalUIManager.loadingScreen.display);
            GlobalUIManager.loadingScreen.display = true;
            GlobalUIManager.loadingScreen.DrawUI();
            FlurryAgent.Instance.onEndSession();

            // Only this map path creates notifications before loading the scene; `NewMap` goes
            // straight to its scene.
            Notifications.Create();
            
            GlobalUIManager.LoadLevel("NewWorldMapScene");
        }
    }

    /// <summary>
    /// Same tutorial gating and loading sequence as `MapButton`, but loads a different world map
    /// scene.
    /// </summary>
    void NewMap() {

        if (TutorialAgent.state == TutorialState.SELECT_MAP || TutorialAgent.state == TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT || TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

            if (TutorialAgent.state == TutorialState.SELECT_MAP) {
                TutorialAgent.SetState(TutorialState.SELECT_FIRST_COMBAT);
            }
            else if (TutorialAgent.state == TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT) {
                TutorialAgent.SetState(TutorialState.SELECT_SECOND_COMBAT);
            }

            Debug.Log("NewerWorldMapScene");

            FlurryAgent.Instance.logVillageExit();
            Debug.Log("Loading Screen set on: " + GlobalUIManager.loadingScreen.display);
            GlobalUIManager.loadingScreen.display = true;
            GlobalUIManager.loadingScreen.DrawUI();
            FlurryAgent.Instance.onEndSession();

            GlobalUIManager.LoadLevel("NewerWorldMapScene");
        }
    }

    /// <summary>
    /// Opens the buy menu at its type list during the three market tutorial steps or after the
    /// tutorial. Each market step advances to the building list it leads to.
    /// </summary>
    void BuildButton() {
        if (TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_FARM
            || TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_CATBASKET
            || TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_DOGHOUSE 
            || TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

                // `someWindowIsOn` is raised together with opening the menu so the rest of the UI
                // treats a window as open.
                GameObject.FindGameObjectWithTag("BuildingBuyMenu").GetComponent<BuildingBuyMenu>().menuState = BuildingBuyMenu.MenuState.TypeList;

                GlobalUIManager.someWindowIsOn = true;

                if (TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_FARM) {
                    TutorialAgent.SetState(TutorialState.SELECT_RESOURCE_BUILDINGS);
                }
                else if (TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_CATBASKET) {
                    TutorialAgent.SetState(TutorialState.SELECT_UNIT_BUILDINGS);
                }
                else if (TutorialAgent.state == TutorialState.SELECT_MARKET_FOR_DOGHOUSE) {
                    TutorialAgent.SetState(TutorialState.SELECT_UNIT_BUILDINGS_FOR_DOGHOUSE);
                }
        }
    }

    /// <summary>
    /// Collects only from a house that is Ready or waiting for its reward and holds a positive
    /// amount. It queues the collect animation, spawns a coin particle at the house, credits the
    /// account and resets the house to Ready.
    /// </summary>
    public void CollectButton() {
        if (selectedHouseScript.state == BuildingState.Ready || selectedHouseScript.state == BuildingState.RewardWaiting) {
            if (selectedHouseScript.GetCollectedCurrency() > 0) {
                Debug.Log(">>>>>> RESOURCES COLLECTED BEFORE UPGRADE");
                GlobalUIManager.microVillageUI.collectAnimations.Add(new CollectAnimationElement(selectedHouseScript));

                GameObject anim = (GameObject)GameObject.Instantiate(VillageAssetLinker.GetVillageParticle("coinParticle"));
                anim.transform.position = selectedHouseScript.gameObject.transform.position;

                // Percent of the level 1 storage maximum that was collected, rounded; it is only
                // sent to analytics.
                int percent = Mathf.RoundToInt(selectedHouseScript.GetCollectedCurrency() / ResourceBuildings.GetStatistics(selectedHouseScript.buildingID, 1).maxAmount * 100.0f);

                Account.CollectResources(selectedHouseScript.ID, 0, ResourceReward.ResourceType.Currency, selectedHouseScript.GetCollectedCurrency(), 0, 0);
                selectedHouseScript.state = BuildingState.Ready;

                FlurryAgent.Instance.logGoldCollected((int)selectedHouseScript.buildingID, percent);
            }
        }
    }

    /// <summary>
    /// Allowed after the tutorial, or at the training step only for unit building 1. `&amp;&amp;`
    /// binds tighter than `||`, so the building checks apply only to that tutorial case.
    /// </summary>
    void TrainButton() {
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED 
            || TutorialAgent.state == TutorialState.ACTIONBAR_TRAIN_FOR_CATBASKET && selectedHouseScript.buildingID == 1 && selectedHouseScript.type == BuildingType.Unit) {

            UnitBuildingInformation building_information = UnitBuildings.GetBuildingInformation((int)selectedHouseScript.buildingID);
            if (building_information != null) {
                int unitCount = PlayerArmyInformation.GetUnitsInBuilding((int)selectedHouseScript.ID) + Buildings.CycleNumber(selectedHouseScript.ID);
                int building_max_units = UnitBuildings.GetBuildingInformation((int)selectedHouseScript.buildingID).GetStatistics(1).maxUnits;

                // During the tutorial, the press that brings the count to one below capacity
                // resets the bar and moves the tutorial to the speed-up popup. This check runs
                // before the cost and room checks.
                if (TutorialAgent.state <= TutorialState.ACTIONBAR_TRAIN_FOR_CATBASKET &&
                    unitCount == building_max_units - 1) {
                        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                        TutorialAgent.SetState(TutorialState.SPEEDUP_TRAINING_POPUP);
                }

                // With too little currency the buy-more window opens. With enough currency but a
                // full building, nothing happens.
                if (Account.GetResourceAmount(ResourceReward.ResourceType.Currency) >= building_information.unitCost) {
                    if (unitCount < building_max_units) {

                        // Only the first queued unit switches the building into its cycle state.
                        // The SpeedUp tile is added at that moment, once the tutorial has reached
                        // the speed-up step.
                        if (selectedHouseScript.state != BuildingState.InCycle) {
                            Buildings.ChangeBuildingState(selectedHouseScript.ID, (byte)BuildingState.InCycle);

                            if (TutorialAgent.state >= TutorialState.ACTIONBAR_SPEEDUP_FOR_TRAINING) {
                                GlobalUIManager.actionBarScript.AddButton(VillageAssetLinker.GetVillageGUITexture("actionBarSpeedUp"), ActionBarButtonType.SpeedUp, selectedHouseScript);
                            }
                        }

                        // The cycle is added on the server side first, and the house is then
                        // refreshed from the server entry so its timers include the new unit.
                        Buildings.AddCycle(selectedHouseScript.ID);

                        ServerBuildingEntry buildingServerData;
                        Buildings.GetBuilding(selectedHouseScript.ID, out buildingServerData);
                        selectedHouseScript.SetVariables(buildingServerData);

                        // The unit cost is deducted only after the cycle has been added.
                        Account.AddResource(ResourceReward.ResourceType.Currency, -building_information.unitCost);
                    }
                }
                else {
                    GameObject.FindGameObjectWithTag("WantToBuyMore").GetComponent<WantToBuyMore>().Activate(ResourceReward.ResourceType.Currency);
                }
            }
        }
    }

    /// <summary>
    /// Opens the finish-now window for the selected house after the tutorial, or at the speed-up
    /// steps only for the building that step names. The matching step then advances to its finish
    /// step.
    /// </summary>
    void SpeedUpButton() {
        
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED
            || (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM && selectedHouseScript.buildingID == 1 && selectedHouseScript.type == BuildingType.Resource) 
            || (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_CATBASKET && selectedHouseScript.buildingID == 1 && selectedHouseScript.type == BuildingType.Unit) 
            || (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_DOGHOUSE && selectedHouseScript.buildingID == 2 && selectedHouseScript.type == BuildingType.Unit)
			|| (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_TRAINING && selectedHouseScript.buildingID == 1 && selectedHouseScript.type == BuildingType.Unit)) {

            GlobalUIManager.finishNow.Activate(selectedHouseScript);
                
            if (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM) {
                if (selectedHouseScript.type == BuildingType.Resource && selectedHouseScript.buildingID == 1) {
                    TutorialAgent.SetState(TutorialState.FINISH_FARM);
                }
            }
            else if (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_CATBASKET) {
                if (selectedHouseScript.type == BuildingType.Unit && selectedHouseScript.buildingID == 1) {
                    TutorialAgent.SetState(TutorialState.FINISH_CATBASKET);
                }
            }
            else if (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_DOGHOUSE) {
                if (selectedHouseScript.type == BuildingType.Unit && selectedHouseScript.buildingID == 2) {
                    TutorialAgent.SetState(TutorialState.FINISH_DOGHOUSE);
                }
            }
			else if (TutorialAgent.state == TutorialState.ACTIONBAR_SPEEDUP_FOR_TRAINING) {
				if (selectedHouseScript.type == BuildingType.Unit && selectedHouseScript.buildingID == 1) {
					TutorialAgent.SetState(TutorialState.FINISH_TRAINING);
				}
			}
            }
    }

    /// <summary>
    /// Only after the tutorial. Enters or stays in edit mode for the village UI's current move
    /// house.
    /// </summary>
    void MoveHouseButton() {
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

            // Already in edit mode, the move house is reselected with false. Otherwise it is
            // selected with true and the house's grid position is saved as its old position.
            if (GlobalUIManager.microVillageUI.editMode) {
                GlobalUIManager.microVillageUI.setSelectedHouseForMoving(GlobalUIManager.microVillageUI.moveHouse, false);
            }
            else {
                GlobalUIManager.microVillageUI.setSelectedHouseForMoving(GlobalUIManager.microVillageUI.moveHouse, true);
                selectedHouseScript.oldGridPosition = selectedHouseScript.gridPosition;
            }

            // Redraws the grid from the move house's occupied squares before edit mode is forced
            // on.
            GlobalUIManager.microVillageUI.testGrid.RedrawGrid(GlobalUIManager.microVillageUI.moveHouseScript.worldPositionSquares);

            GlobalUIManager.microVillageUI.editMode = true;
        }
    }

    /// <summary>
    /// Only after the tutorial, and only one build or removal at a time: if something is being
    /// removed or built, a message with just an OK button is shown instead.
    /// </summary>
    void Delete() {
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            if (RemovingInProgress == false &&
                GlobalUIManager.microVillageUI.houseInconstruction == false) {
                    Debug.Log("Something isn't disappearing...");

                    // Marks the village UI as waiting for the dialog's answer and makes the
                    // selected house its move target, so the answer applies to this house.
                    GlobalUIManager.microVillageUI.waitingDeleteAnswer = true;
                    GlobalUIManager.microVillageUI.moveHouse = selectedHouseScript.gameObject;
                    GlobalUIManager.microVillageUI.moveHouseScript = selectedHouseScript;

                    // Decorations, except those whose name starts with "Road", show removal time
                    // and gold cost. `colors` is set after `Activate` because `Activate` doesn't
                    // touch it, and the #-markers are only read in colored mode.
                    if (selectedHouseScript.type == BuildingType.Decoration && selectedHouseScript.name.StartsWith("Road") == false) {
                        // Removal time is divided by 60 and truncated to whole minutes, so 150
                        // gives 2.
                        GlobalUIManager.areYouSureScript.Activate("It takes #2" + (int)(Decorations.GetDecorationInformation((int)selectedHouseScript.buildingID).removeTime / 60.0f) + " minutes#! \nand costs #1" + Decorations.GetDecorationInformation((int)selectedHouseScript.buildingID).removeCost + " Gold#!\nto remove this " + selectedHouseScript.name + ". \n\n Continue?", 0, false);
                        GlobalUIManager.areYouSureScript.colors = true;
                    }
                    else {
                        GlobalUIManager.areYouSureScript.Activate("Do you really want to\n remove this " + selectedHouseScript.name + "?", 0, false);
                    }
            }
            else if (RemovingInProgress || GlobalUIManager.microVillageUI.houseInconstruction) {
                GlobalUIManager.areYouSureScript.Activate("You can build or remove only one thing at a time.", 0, true);
            }
        }
    }

    /// <summary>
    /// Searches every object tagged "VillageBuilding" on each read and stops at the first house in
    /// the Removing state; objects without a `HouseScript` are skipped.
    /// </summary>
    public bool RemovingInProgress {
        get {
            foreach (GameObject house in GameObject.FindGameObjectsWithTag("VillageBuilding")) {
                HouseScript houseScript = house.GetComponent<HouseScript>();
                if (houseScript != null) {
                    if (houseScript.state == BuildingState.Removing) {
                        Debug.Log("Something is disappearing...");
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Only after the tutorial. Copies the house's type, id, level, name, server id, the house
    /// itself and this tile's `unitID` into the buy menu.
    /// </summary>
    void InfoButton() {
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            GlobalUIManager.someWindowIsOn = true;

            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().viewedBuildingType = selectedHouseScript.type;
            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().buildingID = selectedHouseScript.buildingID;
            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().buildingLevel = selectedHouseScript.level;
            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().buildingName = BuildingInformations.GetBuildingName(selectedHouseScript.type
                    , (int)selectedHouseScript.buildingID);
            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().bID = selectedHouseScript.ID;

            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().selectedHouseScript = selectedHouseScript;

			GameObject.FindGameObjectWithTag("BuildingBuyMenu").
				GetComponent<BuildingBuyMenu>().unitID = unitID;
	
            // The menu switches to Info only after all fields are filled, so the info view opens
            // with this house's data.
            GameObject.FindGameObjectWithTag("BuildingBuyMenu").
                GetComponent<BuildingBuyMenu>().menuState = BuildingBuyMenu.MenuState.Info;
        }
    }

    /// <summary>
    /// Opens the army window without any tutorial check.
    /// </summary>
    void ArmyButton() {
        GlobalUIManager.globalArmyWindow.Activate();
    }

    /// <summary>
    /// Returns the action bar to its neutral state with no house.
    /// </summary>
    void Deselect() {
        GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
    }
}
