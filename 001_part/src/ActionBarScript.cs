/*
 * Draws a bottom-right bar of action tiles with immediate-mode GUI and animates the tiles sliding
 * down out of view and back up. Layout is computed in a 1024x768 reference space and mapped to the
 * screen by a matrix built in Start from the width ratio. A public ChangeBar call only records the
 * new state; each later DrawUI call advances the private ChangeBar step, which hides the tiles,
 * rebuilds them through InitBar and raises them again. Each tile's slide is driven by its own
 * hideShowTimer, and the tiles start one after another. DrawUI also draws a quest "GOALS" button
 * when quests are pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionBarScript : MonoBehaviour
{
	/// <summary>
	/// Group rectangle in reference coordinates. CreateGroupRectangle rebuilds it at the start of
	/// every DrawUI so that it matches the current tile count.
	/// </summary>
	public Rect rectangle;
	private Vector2 resolution;
	public bool debug = false;
	public bool show;
	public bool display = true;
	private TimeSpan hideShowTimer;
	/// <summary>
	/// Length of one tile's slide. A timer of hideMillis gives hidePercents 0 (fully up); a timer
	/// of 0 gives hidePercents 1 (fully down).
	/// </summary>
	private int hideMillis = 250;
	public List<ActionTile> buttons = new List<ActionTile>();
	public ActionBarState barState;
	private int unitID;
	public bool barChanging = false;
	/// <summary>
	/// Stagger threshold: the next tile in the sequence starts moving once its neighbour is at
	/// least half way through its own slide.
	/// </summary>
	private float nextTileMoveAfter = 0.5f;
    private int buttonWidth = 128;
    private int buttonHeight = 128;
    private int spacing = 10;
	private BarAnimationState animationState;
	public HouseScript selectedHouseScript;
    public bool hideBar = false;

    /// <summary>
    /// Scans every object tagged VillageBuilding on each read and returns true at the first whose
    /// HouseScript is in the Removing state.
    /// </summary>
    public bool RemovingInProgress
    {
        get
        {
            GameObject[] houses = GameObject.FindGameObjectsWithTag("VillageBuilding");

            for (int i = 0; i < houses.Length; i++)
            {
                var script = houses[i].GetComponent<HouseScript>();

                if (script != null && script.state == BuildingState.Removing)
                {
                    Debug.Log("Something is disappearing...");
                    return true;
                }
            }

            return false;
        }
    }
	
	
	
	void Start ()
	{
		resolution = new Vector2(1024f, 768f);
        
        buttonWidth = 128;
        
        // Scale is fitted to width only. On a 2048x1152 screen, scale is 2 and yScalePosition is
        // 768*2-1152 = 384, so DrawUI shifts the GUI up by 384 pixels and the bar's bottom edge
        // lands on the screen's bottom edge.
        float scale = Screen.width / resolution.x;

        yScalePosition = (resolution.y * scale) - Screen.height;

        scaleVector = new Vector3(scale, scale, 1);
        
        buttonHeight = buttonWidth;

		
		// Setting each timer to hideMillis puts the new tiles at the fully open value, so the
		// first OpenBar call places them at y = spacing.
		InitBar(ActionBarState.Neutral, true);
		foreach (ActionTile tile in buttons) {
			tile.hideShowTimer = new TimeSpan(0,0,0,0,hideMillis);
		}

        // This rectangle is in the quest system's matrix space, because DrawUI draws it under
        // questSystem.scaleMatrix.
        questListButton = new Rect(questRowStartPosition.x, questRowStartPosition.y, 128, 128);
        questSystem = GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>();

        GlobalUIManager.someWindowIsOn = false;
        
	}



    public void DrawUI() {
        // Runs first so that the group size and the tiles' x positions match the current button
        // list before anything is drawn.
        CreateGroupRectangle();
        matrixPosition = new Vector3(0f, -yScalePosition, 0f);

        if (skin)
        {
            GUI.skin = skin;
        }

        if (display && !GlobalUIManager.someWindowIsOn)
        {
            GUI.matrix = Matrix4x4.TRS(matrixPosition, Quaternion.identity, scaleVector);

            if (selectedHouseScript != null && GlobalUIManager.AreWindowsClosed())
            {
                // In the Neutral state the selected house is never highlighted.
                if (barState != ActionBarState.Neutral)
                {
                    selectedHouseScript.highlighted = true;   
                }
                
                // The building name sits right-aligned, 350 units wide, just above the bar group.
                UtilityUI.DropShadowLabel(new Rect(resolution.x - 350f, resolution.y - rectangle.height - 30f, 350, 30), selectedHouseScript.DisplayName, Color.black, skin.GetStyle("BuildingInfoText"));
            }

            GUI.BeginGroup(rectangle);

            for (int i = 0; i < buttons.Count; i++)
            {
                ActionTile tile = buttons[i];

                // An invisible button over each tile catches the click. This class only sets
                // pressed; it never clears it.
                if (GUI.Button(tile.rectangle, string.Empty, GUIStyle.none))
                {
                    tile.pressed = true;
                }

                tile.DrawButton(skin);
                tile.UpdateButton(rectangle, buttonWidth, buttonHeight, spacing);
            }
            GUI.EndGroup();

            // While hideBar is set, the change animation pauses and the hide branch below takes
            // over.
            if (barChanging && !hideBar)
            {
                ChangeBar();
            }

            // While any window is open, the bar keeps hiding each frame. Once the windows close
            // and no change or hide request is pending, OpenBar brings the tiles back.
            if (!GlobalUIManager.AreWindowsClosed())
            {
                HideBar();
            }
            else if (!barChanging && !hideBar)
            {
                OpenBar();
            }
            else if (hideBar)
            {
                HideBar();
            }
        }

        // The quest button appears only after the tutorial is finished or during that popup, and
        // only if there are uncollected or active quests.
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED || TutorialAgent.state == TutorialState.CONTINUE_YOUR_LIFE_POPUP)
        {
            if ((questSystem.amountOfUncollected + questSystem.activeQuests.Count) > 0 && GlobalUIManager.AreWindowsClosed())
            {
                GUI.matrix = questSystem.scaleMatrix;
                GUI.DrawTexture(questListButton, questButton);
                UtilityUI.DropShadowLabel(new Rect(questListButton.x + 5, questListButton.y + (questListButton.height * 0.7f), questListButton.width, questListButton.height * 0.3f), "GOALS", Color.black, ("ActionTileText"));
                if (questSystem.amountOfUncollected > 0)
                {
                    // Anchors the exclamation mark to the button's bottom-right corner.
                    GUI.DrawTexture(new Rect(questListButton.x + questListButton.width - questSystem.exclamationMark.width, questListButton.y + questListButton.height - questSystem.exclamationMark.height, questSystem.exclamationMark.width, questSystem.exclamationMark.height), questSystem.exclamationMark);
                    GUI.DrawTexture(new Rect(questSystem.currentArrowLocation.x, questSystem.currentArrowLocation.y, 64f, 64f), questSystem.arrow);
                }
                // Resets the matrix so that GUI drawn afterwards is not scaled by the quest
                // matrix.
                GUI.matrix = Matrix4x4.identity;
            }
        } 
    }

    public GUISkin skin;
    private float yScalePosition;
    private Vector3 scaleVector;
    public Vector3 matrixPosition;
    public Texture2D questButton;
    public Vector2 questRowStartPosition;
    private Rect questListButton;

    private QuestSystem questSystem;
    


	/// <summary>
	/// Only records the request. The private ChangeBar performs it over the following DrawUI calls,
	/// always starting with the Hiding phase.
	/// </summary>
	public void ChangeBar (ActionBarState state, int unitID, HouseScript house)
	{
		barChanging = true;
		barState = state;
		this.unitID = unitID;
		animationState = BarAnimationState.Hiding;
		selectedHouseScript = house;
	}




	/// <summary>
	/// Two-phase step: hide until every tile is down, rebuild the tiles for barState while they are
	/// out of view, then rise until every tile is up and clear barChanging.
	/// </summary>
	void ChangeBar ()
	{
		switch (animationState) {
		case BarAnimationState.Hiding:	
			if (HideBar ()) {
				InitBar (barState, unitID, false);
				animationState = BarAnimationState.Rising;
			}
			break;

		case BarAnimationState.Rising:
			if (OpenBar ()) {
					barChanging = false;
			}

			break;
		}
	}



	/// <summary>
	/// Returns true only when every tile was already at or below rectangle.height at the start of
	/// the call. Tiles moved in this call are checked on the next call.
	/// </summary>
	bool HideBar ()
	{
		bool hidingFinished = true;
		foreach (ActionTile tile in buttons) {
			tile.currentlyInAnimation = true;
			// With the default sizes, rectangle.height is 148 and a fully hidden tile sits at y =
			// 10 + 148 = 158, so this test passes.
			if (tile.rectangle.y < rectangle.height) {
				hidingFinished = false;
			}
		}


		if (!hidingFinished) {
			//hide action bar
			for (int i = 0; i < buttons.Count; i++) {
				// Tile 0 leads. With 20 ms frames its timer goes 250 to 230 (hidePercents 0.08),
				// and after about 125 ms it reaches 0.5, which lets tile 1 start.
				if (i == 0) {
					ReduceTileTime (i);
					buttons [i].hidePercents = (float)(1 - buttons [i].hideShowTimer.TotalMilliseconds / hideMillis);
				} else if (buttons [i - 1].hidePercents >= nextTileMoveAfter) {
					ReduceTileTime (i);
					buttons [i].hidePercents = (float)(1 - buttons [i].hideShowTimer.TotalMilliseconds / hideMillis);
				} else if (buttons [i].hideShowTimer.TotalMilliseconds == hideMillis) {
					buttons [i].hidePercents = 0;
				}

				// Maps hidePercents onto y, from spacing (open) to spacing plus the group height
				// (hidden).
				buttons [i].rectangle.y = spacing + rectangle.height * buttons [i].hidePercents;
			}


		}
		if (hidingFinished) {
			return true;
		}
		return false;
	}




	/// <summary>
	/// Mirrors HideBar in reverse order: the last tile rises first, and tile i moves once tile i+1
	/// is at most half hidden. When every tile is at or above spacing, the animation flags are
	/// cleared.
	/// </summary>
	bool OpenBar ()
	{
		bool openingFinished = true;
		foreach (ActionTile tile in buttons) {
			tile.currentlyInAnimation = true;
			if (tile.rectangle.y > spacing) {
				openingFinished = false;
			}
		}


		if (!openingFinished) {
			for (int i = buttons.Count - 1; i >= 0; i--) {
				if (i == buttons.Count - 1) {
					IncreaseTileTime (i);
					buttons [i].hidePercents = (float)(1 - buttons [i].hideShowTimer.TotalMilliseconds / hideMillis);
				} else if (buttons [i + 1].hidePercents <= 1 - nextTileMoveAfter) {
					IncreaseTileTime (i);
					buttons [i].hidePercents = (float)(1 - buttons [i].hideShowTimer.TotalMilliseconds / hideMillis);
				} else if (buttons [i].hideShowTimer.TotalMilliseconds == 0) {
					buttons [i].hidePercents = 1;
				}

				buttons [i].rectangle.y = spacing + rectangle.height * buttons [i].hidePercents;
			}
		}
		if (openingFinished) {
			foreach (ActionTile tile in buttons) {
				tile.currentlyInAnimation = false;
			}
			return true;
		}

		return false;
	}




	void ReduceTileTime (int i)
	{
		// Frame time is truncated to whole milliseconds, so 0.0166 s becomes 16 ms. The timer is
		// clamped at zero.
		TimeSpan deltaTime = new TimeSpan (0, 0, 0, 0, (int)(Time.deltaTime * 1000));
		buttons [i].hideShowTimer = buttons [i].hideShowTimer - deltaTime;
		if (buttons [i].hideShowTimer.TotalMilliseconds < 0) {
			buttons [i].hideShowTimer = new TimeSpan (0, 0, 0);
		}
	}




	void IncreaseTileTime (int i)
	{
		// Same truncation as ReduceTileTime, but the timer is clamped at hideMillis.
		TimeSpan deltaTime = new TimeSpan (0, 0, 0, 0, (int)(Time.deltaTime * 1000));
		buttons [i].hideShowTimer = buttons [i].hideShowTimer + deltaTime;
		if (buttons [i].hideShowTimer.TotalMilliseconds > hideMillis) {
			buttons [i].hideShowTimer = new TimeSpan (0, 0, 0, 0, hideMillis);
		}
	}




	/// <summary>
	/// Rebuilds the tile list for the given state and then stamps every tile with unitID and the
	/// selected house. The two-argument overload below skips this stamping and builds unit bars
	/// with unitID 0.
	/// </summary>
	public void InitBar (ActionBarState state, int unitID, bool open)
	{
		buttons.Clear ();

		switch (state) {
		case ActionBarState.Neutral:
			CreateNeutralBar (open);
			break;

		case ActionBarState.Unit:
			CreateUnitBar (unitID, open);
			break;

		case ActionBarState.Resource:
			CreateResourceBar (open);
			break;

		case ActionBarState.Decoration:
			CreateDecorationBar (open);
			break;
		}
		foreach (ActionTile b in buttons) {
			b.unitID = unitID;
			b.selectedHouseScript = selectedHouseScript;
		}
	}




	public void InitBar (ActionBarState state, bool open)
	{
		buttons.Clear ();
		switch (state) {
		case ActionBarState.Neutral:
			CreateNeutralBar (open);
			break;

		case ActionBarState.Unit:
			CreateUnitBar (0, open);
			break;

		case ActionBarState.Resource:
			CreateResourceBar (open);
			break;

		case ActionBarState.Decoration:
			CreateDecorationBar (open);
			break;
		}
	}




	/// <summary>
	/// Army, and MoreGames on the iPhone player or the macOS editor, appear only after the tutorial
	/// is finished. Build and NewMap always appear. Creation order does not set screen order,
	/// because CreateGroupRectangle sorts the list.
	/// </summary>
	void CreateNeutralBar (bool open)
	{
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
                CreateButton(VillageAssetLinker.GetVillageGUITexture("moreGames"), ActionBarButtonType.MoreGames, open);
			}


            CreateButton(VillageAssetLinker.GetVillageGUITexture("ActionBarArmy"), ActionBarButtonType.Army, open);
        }

        CreateButton(VillageAssetLinker.GetVillageGUITexture("buildButton"), ActionBarButtonType.Build, open);
		CreateButton( VillageAssetLinker.GetVillageGUITexture("mapButton"), ActionBarButtonType.NewMap, open);
	}




	/// <summary>
	/// Dereferences selectedHouseScript, so a house must be selected before the bar is built. Which
	/// tiles appear depends on the building state.
	/// </summary>
	void CreateUnitBar (int unitID, bool open)
	{
        CreateButton(VillageAssetLinker.GetVillageGUITexture("infoTile"), ActionBarButtonType.Info, open);

        if (selectedHouseScript.state == BuildingState.InCycle || selectedHouseScript.state == BuildingState.InConstruction)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("actionBarSpeedUp"), ActionBarButtonType.SpeedUp, open);
        }

        if (selectedHouseScript.state == BuildingState.Ready || selectedHouseScript.state == BuildingState.InCycle)
        {
           CreateButton(VillageAssetLinker.GetUnitIcon(unitID), ActionBarButtonType.Unit, open);
        }

        if (selectedHouseScript.state != BuildingState.InConstruction)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("moveHouse2"), ActionBarButtonType.Move, open);
        }

        CreateButton(VillageAssetLinker.GetVillageGUITexture("newDelete"), ActionBarButtonType.Delete, open);
        
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("ActionCancel"), ActionBarButtonType.Deselect, open);
        }
        
	}




	void CreateResourceBar (bool open)
	{
        CreateButton(VillageAssetLinker.GetVillageGUITexture("infoTile"), ActionBarButtonType.Info, open);

        if (selectedHouseScript.state == BuildingState.InConstruction)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("actionBarSpeedUp"), ActionBarButtonType.SpeedUp, open);
        }

        if (selectedHouseScript.state == BuildingState.Ready || selectedHouseScript.state == BuildingState.RewardWaiting)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("collect"), ActionBarButtonType.Resource, open);
        }
		
        if (selectedHouseScript.state != BuildingState.InConstruction)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("moveHouse2"), ActionBarButtonType.Move, open);
        }

        CreateButton(VillageAssetLinker.GetVillageGUITexture("newDelete"), ActionBarButtonType.Delete, open);

        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("ActionCancel"), ActionBarButtonType.Deselect, open);
        }
	}




	void CreateDecorationBar (bool open)
	{
        if (selectedHouseScript.state == BuildingState.InCycle || selectedHouseScript.state == BuildingState.InConstruction || selectedHouseScript.state == BuildingState.Removing)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("actionBarSpeedUp"), ActionBarButtonType.SpeedUp, open);
        }

        ServerBuildingEntry entry = null;
        // Move is offered only when the building's ID resolves to an entry.
        Buildings.GetBuilding(selectedHouseScript.ID, out entry);

        if (entry != null)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("moveHouse2"), ActionBarButtonType.Move, open);
        }

        if (selectedHouseScript.state != BuildingState.InConstruction && selectedHouseScript.state != BuildingState.Removing)
        {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("newDelete"), ActionBarButtonType.Delete, open);
        }

        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            CreateButton(VillageAssetLinker.GetVillageGUITexture("ActionCancel"), ActionBarButtonType.Deselect, open);
        }
	}




	void CreateGroupRectangle ()
	{
        // Anchors the group to the bottom-right of the reference space. With 4 tiles: width = 10 +
        // 4*138 = 562, x = 1024 - 562 = 462, y = 768 - 128 - 20 = 620, height = 148.
        rectangle = new Rect(resolution.x - buttons.Count * buttonWidth - spacing * buttons.Count - spacing, resolution.y - buttonHeight - spacing * 2, spacing + buttons.Count * buttonWidth + spacing * buttons.Count, spacing * 2 + buttonHeight);
        
        // Sorting uses ActionTile's own comparison, which fixes left-to-right order.
        buttons.Sort();

		int w = 0;
		foreach (ActionTile b in buttons) {
			// Tile w starts at spacing*(w+1) + buttonWidth*w, so tile 2 sits at 30 + 256 = 286
			// inside the group.
			b.rectangle.x = spacing * (w + 1) + buttonWidth * w;
			w++;
		}
	}

	enum BarAnimationState
	{
		Hiding,
		Rising
	}

    public void CreateButton(Texture2D texture, ActionBarButtonType buttonType, bool open)
    {
        ActionTile actionBarButton = new ActionTile();
        actionBarButton.texture = texture;
        actionBarButton.buttonType = buttonType;

        // New tiles start below the visible area, using the group height as it stands when they
        // are created, so they can rise into place.
        actionBarButton.rectangle = new Rect(spacing, spacing + rectangle.height, buttonWidth, buttonHeight);

        buttons.Add(actionBarButton);
    }

	/// <summary>
	/// Appends one tile and starts the Rising phase directly, so the new tile slides up without the
	/// bar hiding first.
	/// </summary>
	public void AddButton(Texture2D texture, ActionBarButtonType buttonType, HouseScript houseScript)
	{
		CreateButton (texture, buttonType, true);
		buttons [buttons.Count - 1].selectedHouseScript = houseScript;
		animationState = BarAnimationState.Rising;
		barChanging = true;
	}

	/// <summary>
	/// Hit test against a rectangle of scaled size pinned to the screen's bottom-right corner.
	/// Input.mousePosition has its origin at the bottom, so Screen.height minus y converts it to a
	/// top-origin value.
	/// </summary>
	public bool ActionBarClicked()
	{
		Rect r = new Rect (rectangle);

		r.width *= scaleVector.x;
		r.height *= scaleVector.y;

		if (Input.mousePosition.x > Screen.width - r.width) {
			if (Screen.height - Input.mousePosition.y > Screen.height - r.height) {
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Returns the horizontal centre of tile buttonIndex at the group's top edge, mapped through
    /// the same matrix DrawUI uses. Example with 4 tiles: x = 462 + 20 + 128 + 64 = 674 and y =
    /// 620, unchanged at scale 1 with no offset.
    /// </summary>
    public Vector2 GetArrowPosition(int buttonIndex)
    {
        matrixPosition = new Vector3(0f, -yScalePosition, 0f);

        Vector2 arrowPosition = Vector2.zero;
        arrowPosition.x += rectangle.x;
        arrowPosition.y += rectangle.y;

        arrowPosition.x += spacing * (buttonIndex + 1) + buttonWidth * (buttonIndex) + buttonWidth * 0.5f;

        arrowPosition = Matrix4x4.TRS(matrixPosition, Quaternion.identity, scaleVector).MultiplyPoint(arrowPosition);
		return arrowPosition;
    }

    
}
