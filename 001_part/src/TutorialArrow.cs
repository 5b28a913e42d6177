/*
 * Draws an animated guide arrow at the on-screen control the current tutorial step wants the
 * player to use. SetArrowLocation maps TutorialAgent.state to a screen point in one of two ways:
 * it asks the matching UI object (action bar, buy menu, village UI, combat screens) for its arrow
 * position, or it projects a building's or map button's world position through the main camera.
 * When the target is missing or the step needs no arrow, a fixed off-screen point is returned
 * rather than skipping the draw. Draw passes that point to DrawInstance, which scales and animates
 * the texture around it in raw screen pixels. The texture and camera are static, so the most
 * recently constructed instance sets them for all.
 */
using UnityEngine;

/// <summary>
/// TutorialArrow.
/// 
/// An arrow showing to the player what point to look at in the UI.
/// Could possibly break in the future if dealing with Retina devices.
/// </summary>
public class TutorialArrow
{
	#region
	static Texture2D guideArrowTexture;
	private static bool animate = true;
	private static Camera mainCamera;
	/// <summary>
	/// Village building found by PlaceArrowOnHouse. It is reused until it is destroyed or a
	/// different type or ID is requested.
	/// </summary>
	private GameObject house;
	private HouseScript houseScript;
	/// <summary>
	/// MapButton transform found by PlaceArrowOnMapButton, reused while it exists.
	/// </summary>
	private Transform button;
	#endregion
	
	/// <summary>
	/// Overwrites the shared texture and stores the current main camera. The projections below use
	/// that stored camera.
	/// </summary>
	public TutorialArrow(Texture2D guideArrowTexture_)
	{
		guideArrowTexture = guideArrowTexture_;
		mainCamera = Camera.mainCamera;
	}
	
	private TutorialState state{get{return TutorialAgent.state;}} 
	
	private Vector2 SetArrowLocation()
	{
		// Starts hidden, so any state without a case, and TRAIN_AMOUNT_SELECT, which assigns
		// nothing, shows no arrow.
		Vector2 position = HideArrow;
		switch (state)
		{
		case TutorialState.TUTORIAL_START:
			position = HideArrow;
			break;
		case TutorialState.SELECT_MARKET_FOR_FARM:
			// button shows farm for purchase
			position = ActionBarPosition(0);
			break;
		case TutorialState.SELECT_RESOURCE_BUILDINGS:
			position = BuyMenuPosition(0);
			break;
		case TutorialState.SELECT_FARM:
			position = BuyMenuPosition(0);
			break;
		case TutorialState.SELECT_BUY_FOR_FARM:
			position = BuyMenuPositionBuild();
			break;
		case TutorialState.PLACE_FARM:
			position = PlaceBuildingPosition();
			break;
		case TutorialState.FARM_SPEEDUP_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_FARM_FOR_SPEEDUP:
			// Building type and ID select the target: Resource 1 here, Unit 1 for the cat-basket
			// steps and Unit 2 for the dog house.
			position = PlaceArrowOnHouse(BuildingType.Resource,1);
			break;
		case TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM:
			position = ActionBarPosition(0);
			break;
		case TutorialState.FINISH_FARM: 
			position = SpeedUpButtonPosition();
			break;
		case TutorialState.BUILD_CATBASKET_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_MARKET_FOR_CATBASKET:
			position = ActionBarPosition(0);
			break;
		case TutorialState.SELECT_UNIT_BUILDINGS:
			position = BuyMenuPosition(1);
			break;
		case TutorialState.SELECT_CATBASKET:
			position = BuyMenuPosition(0);
			break;
		case TutorialState.SELECT_BUY_FOR_CATBASKET:
			position = BuyMenuPositionBuild();
			break;
		case TutorialState.PLACE_CATBASKET:
			position = PlaceBuildingPosition();
			break;
		case TutorialState.CATBASKET_SPEEDUP_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_CATBASKET_FOR_SPEEDUP:
			position = PlaceArrowOnHouse(BuildingType.Unit,1);
			break;
		case TutorialState.ACTIONBAR_SPEEDUP_FOR_CATBASKET:
			position = ActionBarPosition(0);
			break;
		case TutorialState.FINISH_CATBASKET:
			position = SpeedUpButtonPosition();
			break;
		// start combat available after the last building is built
		case TutorialState.START_COMBAT_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_MAP:
			position = ActionBarPosition(1);
			break;
		case TutorialState.SELECT_FIRST_COMBAT:
			// Map button level 1 for the first combat and level 2 for the second.
			position = PlaceArrowOnMapButton(1);
			break;
		case TutorialState.START_COMBAT_FOR_FIRST_COMBAT:
			position = StartCombatPosition();
			break;
		case TutorialState.COMBAT_TIP_POPUP:
			position = HideArrow;
			break;
		case TutorialState.BUY_CATS_FOR_FIRST:
			// Combat bar index 0 for the cat steps and 1 for the hound step.
			position = PlaceArrowCombatBar(0);
			break;
		case TutorialState.START_WAVE_FOR_FIRST:
			position = PlaceArrowCombatGo();
			break;
		// wait time
		case TutorialState.WAIT_COMBAT_TO_END:
			position = HideArrow;
			break;
		case TutorialState.BUILD_DOGHOUSE_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_MARKET_FOR_DOGHOUSE:
			position = ActionBarPosition(0);
			break;
		case TutorialState.SELECT_UNIT_BUILDINGS_FOR_DOGHOUSE:
			position = BuyMenuPosition(1);
			break;
		case TutorialState.SELECT_DOGHOUSE:
			position = BuyMenuPosition(0);
			break;
		case TutorialState.SELECT_BUY_FOR_DOGHOUSE:
			position = BuyMenuPositionBuild();
			break;
		case TutorialState.PLACE_DOGHOUSE:
			position = PlaceBuildingPosition();
			break;
		case TutorialState.DOGHOUSE_SPEEDUP_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_DOGHOUSE_FOR_SPEEDUP:
			position = PlaceArrowOnHouse(BuildingType.Unit,2);
			break;
		case TutorialState.ACTIONBAR_SPEEDUP_FOR_DOGHOUSE:
			position = ActionBarPosition(0);
			break;
		case TutorialState.FINISH_DOGHOUSE:
			position = SpeedUpButtonPosition();
			break;
		// begin training
		case TutorialState.TRAIN_MORE_CATS_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_CATBASKET_FOR_TRAINING:
			position = PlaceArrowOnHouse(BuildingType.Unit,1);
			break;
		case TutorialState.ACTIONBAR_TRAIN_FOR_CATBASKET:
			position = ActionBarPosition(0);
			break;
		case TutorialState.TRAIN_AMOUNT_SELECT:
			break;
		case TutorialState.SELECT_TRAIN:
			position = TrainButtonPosition();
			break;
		// after training x cats
		case TutorialState.SPEEDUP_TRAINING_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_CATBASKET_FOR_TRAIN_SPEEDUP:
			position = PlaceArrowOnHouse(BuildingType.Unit,1);
			break;
		case TutorialState.ACTIONBAR_SPEEDUP_FOR_TRAINING:
			position = ActionBarPosition(0);
			break;
		case TutorialState.FINISH_TRAINING:
			position = SpeedUpButtonPosition();
			break;
		// training completed
		case TutorialState.TRAIN_COMPLETE_POPUP:
			position = HideArrow;
			break;
		case TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT: 
			position = ActionBarPosition(1);
			break;
		case TutorialState.SELECT_SECOND_COMBAT:
			position = PlaceArrowOnMapButton(2);
			break;
		case TutorialState.START_COMBAT_FOR_SECOND_COMBAT:
			position = StartCombatPosition();
			break;
		case TutorialState.COMBAT_TIP_POPUP_FOR_SECOND:
			position = HideArrow;
			break;
		case TutorialState.BUY_HOUNDS_FOR_SECOND:
			position = PlaceArrowCombatBar(1);
			break;
		case TutorialState.BUY_CATS_FOR_SECOND:
			position = PlaceArrowCombatBar(0);
			break;
		case TutorialState.START_WAVE_FOR_SECOND:
			position = PlaceArrowCombatGo();
			break;
		case TutorialState.WAIT_SECOND_COMBAT_TO_END: 
			position = HideArrow;
			break;
		// tutorial finished
		case TutorialState.CONTINUE_YOUR_LIFE_POPUP:
			position = HideArrow;
			break;
		case TutorialState.TUTORIAL_FINISHED:
			position = HideArrow;
			break;
		}
		return position;
	}
	
	private Vector2 HideArrow
	{
		// A point above and to the left of the screen origin, so DrawInstance still runs but the
		// arrow lands off screen.
		get {return new Vector2(-500, -500); }
	}
	
	private Vector2 ActionBarPosition(int index)
	{
		ActionBarScript actionBar = GlobalUIManager.actionBarScript;
		// No arrow while the action bar reports barChanging.
		if(actionBar != null && 
			!actionBar.barChanging)
		{
			return actionBar.GetArrowPosition(index);
		}
		return HideArrow;
	}
	
	private Vector2 BuyMenuPosition(int index)
	{
		BuildingBuyMenu buyMenu = GlobalUIManager.buildingBuyMenu;
		if(buyMenu != null)
		{
			return buyMenu.GetArrowPosition(index);
		}
		return HideArrow;
	}
	private Vector2 BuyMenuPositionBuild()
	{
		BuildingBuyMenu buyMenu = GlobalUIManager.buildingBuyMenu;
		if(buyMenu != null)
		{
			return buyMenu.GetArrowPositionBuild();
		}
		return HideArrow;
	}
	
	private Vector2 PlaceBuildingPosition()
	{
		MicroVillageUI muVil = GlobalUIManager.microVillageUI;
		if(muVil != null)
		{
			return muVil.GetArrowPositionPlaceBuilding();
		}
		return HideArrow;
	}
	private Vector2 StartCombatPosition()
	{
		// Looked up by tag on every call, and so are the combat UI lookups further down.
		GameObject infoWin = GameObject.FindGameObjectWithTag("CombatInfoWindow");
		if(infoWin != null)
		{
			CombatInformationScreen infoScreen = infoWin.GetComponent<CombatInformationScreen>();
			if(infoScreen != null)
			{
				return infoScreen.GetArrowPositionStartCombat();
			}
		}
		return HideArrow;
	}
	
	private Vector2 SpeedUpButtonPosition()
	{
		FinishNow fN = GlobalUIManager.finishNow;
		if(fN != null)
		{
			return fN.GetArrowPositionSpeedUp();
		}
		return HideArrow;
	}
	
	private Vector2 TrainButtonPosition()
	{
		CurrencyConverter ncConv = GlobalUIManager.currencyConverter;
		if(ncConv != null)
		{
			return ncConv.GetArrowPositionTrain();
		}
		return HideArrow;
	}
		
	// don't like this function, performance-wise bad.
	private Vector2 PlaceArrowOnHouse(BuildingType type, uint id)
	{
		// Drops the cached building when it has a different type or ID from the one requested, for
		// example when moving from the farm (Resource 1) to the cat basket (Unit 1).
		if(houseScript)
		{
			if(houseScript.type != type || houseScript.buildingID != id)
			{
				house = null;
			}
		}
		
		// Unity's object test also treats a destroyed object as missing, so a removed building
		// causes a fresh scan.
		if(!house)
		{
			foreach(GameObject building in GameObject.FindGameObjectsWithTag("VillageBuilding"))
			{
				HouseScript hou = building.GetComponent<HouseScript>();
				
				if(hou != null && hou.type == type && hou.buildingID == id)
				{
					house = building;
					houseScript = hou;
					break;
				}
			}
		}
		
	
		if(house != null)
		{
			// Aims one unit above the building's center.
			Vector3 pos = mainCamera.WorldToScreenPoint(houseScript.worldCenterPos +
			                                            Vector3.up *1);
			
			// Screen points count y from the bottom and GUI from the top, so y is flipped. On a
			// 768-pixel-high screen, 600 becomes 168.
			return new Vector2(pos.x, Screen.height - pos.y);
		}
		return HideArrow;
	}
	
	private Vector2 PlaceArrowOnMapButton(int level)
	{
		if(!button)
		{
			GameObject mapButtons = GameObject.FindGameObjectWithTag("MapButtons");
			if(mapButtons)
			{
				// If several MapButtons share the level, the last one found is kept, because the
				// loop does not break.
				foreach(MapButton mb in mapButtons.GetComponentsInChildren<MapButton>())
				{
					if(mb.level == level)
					{
						button = mb.transform;
					}
				}
			}
		}
		if(button != null)
		{
			// Projects a point two units along world forward from the button.
			Vector3 pos = mainCamera.WorldToScreenPoint(button.position + Vector3.forward*2);
			return new Vector2(pos.x, Screen.height - pos.y);
		}
		return HideArrow;
	}
	
	private Vector2 PlaceArrowCombatBar(int index)
	{
		GameObject gui = GameObject.FindGameObjectWithTag("CombatUI");
		if(gui)
		{
			NewCombatUI combatUI = gui.GetComponent<NewCombatUI>();
			if(combatUI)
			{
				return combatUI.GetArrowPositionOnBar(index);
			}
		}
		// Logs on every call while the combat UI is missing during one of these steps.
		Debug.Log("cant find");
		return HideArrow;
	}
	
	private Vector2 PlaceArrowCombatGo()
	{
		GameObject gui = GameObject.FindGameObjectWithTag("CombatUI");
		if(gui)
		{
			NewCombatUI combatUI = gui.GetComponent<NewCombatUI>();
			if(combatUI)
			{
				return combatUI.GetArrowPositionGo();
			}
		}
		Debug.Log("cant find");
		return HideArrow;
	}
	
	public void Draw()
	{
	    // Recomputes the target on every GUI call, so the arrow follows camera moves and UI
	    // changes.
	    DrawInstance(SetArrowLocation());
	}
	
	public static void DrawInstance(Vector2 drawArrowPosition)
	{
		if(guideArrowTexture)
		{
			// With the identity matrix the position is in raw screen pixels, and only the texture
			// size is scaled.
			GUI.matrix = Matrix4x4.identity;
			Vector2 scale = GUIScaleHelper.GetScale();
			// The bob height is 30 reference units scaled by the vertical factor.
			float arrowDistance = 30*scale.y;
			float width = scale.x*guideArrowTexture.width;
			float height = scale.y*guideArrowTexture.height;
			float animatedYPosition = 0;
			float animatedXPosition = 0;
			if (animate)
			{
				//gets the width of 1 quadrant then multiplies lowers it by an a fraction so It doesn't exceed to the next button
				animatedXPosition = (1 - Mathf.Sin(Time.time * 2)) * .5f * width*.75f;
				// With f = (1 - sin 2t) / 2, which runs from 0 to 1 with a period of about 3.14 s,
				// animatedX grows to 0.75 of the width. animatedY is f times arrowDistance, minus
				// a quarter of the height, plus animatedX.
				animatedYPosition = (1 - Mathf.Sin(Time.time * 2)) * .5f * arrowDistance - height*.25f+animatedXPosition;
			}
			// The rect stays centered on x as it grows, and its bottom sits at p.y -
			// f*arrowDistance + height/4. With scale 1 and a 64x64 texture, f=0 gives (p.x-32,
			// p.y-48, 64, 64), and f=1 gives (p.x-56, p.y-126, 112, 112) with its bottom at
			// p.y-14.
			GUI.DrawTexture(	new Rect(drawArrowPosition.x - width*.5f-animatedXPosition*.5f, 
								drawArrowPosition.y - height - animatedYPosition, 
								width+animatedXPosition, 
								height+animatedXPosition), guideArrowTexture);
		}	
	}
}
