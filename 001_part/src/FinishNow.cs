/*
 * Shows a centred pop-up that offers to finish a building's construction, removal or production
 * cycle at once for diamonds, at one diamond per started hour left. Activate stores the
 * HouseScript and marks a window as open. DrawUI runs each GUI pass: it recomputes the cost, draws
 * the time left and handles the close and accept buttons. Accepting checks the premium balance and
 * asks Buildings.SpeedUp for the building's ID; only when that succeeds does it run the local
 * SpeedUp, move the tutorial on and deduct the cost. With too few diamonds, the WantToBuyMore
 * window opens instead.
 */
using UnityEngine;
using System;

public class FinishNow : MonoBehaviour {
	
	/// <summary>
	/// Only the width and height are used, because Awake centres the panel in the 1024x768 design
	/// space.
	/// </summary>
	public Rect background = new Rect(0,0,591,301);
	
	/// <summary>
	/// Starts true. DrawUI draws nothing while it is false, and the close, accept and buy-more
	/// paths set it false.
	/// </summary>
	public bool display = true;
	
	public Texture2D closeTexture;
	public Texture2D acceptButton;
	public Texture2D deniedButton;
	private Rect backRect;
	private Rect closeRect;
	private Rect acceptRect;
	public Texture2D clock;
	public Rect clockRect;
	public Texture2D diamond;
	
	public Texture2D diamondDenied;
	
	public Rect diamondRect;
	public Rect labelRect;
	public Rect textRect;
	public Rect timeRect;
	public Rect buttonText;
	public Rect buttonRightText;
	
	/// <summary>
	/// Holds the cost from the last drawn frame. DrawUI writes it on every visible pass, so other
	/// code can read the current price.
	/// </summary>
	public static int requiredPremium;
	public GUISkin skin;
	
	Vector2 resolution;
	public HouseScript houseScript;
	string timeLeftString;
	
	private int diamondCost;
	/// <summary>
	/// Builds the fixed rects from the texture sizes, so closeTexture and acceptButton must be
	/// assigned before Awake runs. With the default 591x301 panel, backRect starts at (216.5,
	/// 233.5).
	/// </summary>
	private void Awake(){
		resolution = new Vector2(1024.0f,768.0f);
		backRect = new Rect((resolution.x -background.width)*0.5f, (resolution.y-background.height)*0.5f, background.width, background.height);
		 
		// Places the close button over the top-right corner so that it overhangs by a quarter of
		// its width and height.
		closeRect = new Rect(backRect.x+backRect.width-closeTexture.width*0.75f , backRect.y-closeTexture.height*0.25f,closeTexture.width,closeTexture.height);
		
		// Centres the accept button horizontally and lets it extend 20% of its height below the
		// panel.
		acceptRect = new Rect( backRect.x+backRect.width*0.5f-acceptButton.width*0.5f , backRect.y+backRect.height-acceptButton.height*0.8f ,acceptButton.width, acceptButton.height);
		
		// Overwrites any labelRect set in the inspector: 8% in from the left, 17% down from the
		// top, 84% of the panel wide and 85 high.
		labelRect = new Rect(backRect.x+backRect.width*0.08f , backRect.y+backRect.height*0.17f,backRect.width*0.84f, 85f);
	}
	
	/// <summary>
	/// Must run before DrawUI draws with display true, because every pass reads houseScript.
	/// </summary>
	public void Activate(HouseScript house){
		houseScript=house;
		GlobalUIManager.someWindowIsOn=true;
		display = true;
	}
	public void DrawUI(){
		
		if(skin)
			GUI.skin=skin;
		
		if(display){
			// Everything below is laid out in design coordinates, and the matrix goes back to
			// identity at the end of the visible branch.
			GUI.matrix = GUIScaleHelper.GetTopMatrix();
			
			GUI.Box(backRect,string.Empty);
			GUI.Box(labelRect, string.Empty,"BuyMenuContentBox");
			
		  // The price is one diamond per started hour: 2.5 hours left gives 3 and 20 minutes gives
		  // 1. It is recomputed every frame, so it drops as time passes.
		  if(houseScript.state == BuildingState.InCycle){
				
				
				diamondCost =(int)(houseScript.GetTimeLeft().TotalHours+1);
				
			}else{
				diamondCost =(int)houseScript.GetBuildingTimeLeft().TotalHours+ 1;		
			}
				// The header depends on whether the player can pay. The same balance test runs
				// again when the accept button is pressed.
				if(Account.GetResourceAmount(ResourceReward.ResourceType.Premium) >= diamondCost){
					if(houseScript.state == BuildingState.InCycle){
						UtilityUI.DropShadowLabel(labelRect, "TRAINING IN PROGRESS", Color.black, skin.GetStyle( "FinishNowText"));
					}
					else{
						UtilityUI.DropShadowLabel(labelRect, "BUILDING IN PROGRESS", Color.black, skin.GetStyle( "FinishNowText"));
					}
				}
				else{
					// The red tint applies only to this label and is set back to white so that
					// later drawing is not tinted.
					GUI.contentColor = new Color(230f/255, 40f/255, 33f/255);
					UtilityUI.DropShadowLabel(labelRect, "NOT ENOUGH DIAMONDS", Color.black, skin.GetStyle( "FinishNowText"));
					GUI.contentColor = Color.white;
					
				}
				
				
			UtilityUI.DropShadowLabel(timeRect,""+ GetTimeString(), Color.black, skin.GetStyle("FinishNowTime"));
			// The button is invisible, and the close texture is drawn over the same rect
			// afterwards. Clicks are ignored until the tutorial is finished, so the window cannot
			// be dismissed during it.
			if(GUI.Button(closeRect, string.Empty, GUIStyle.none)){
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED){
					GlobalUIManager.someWindowIsOn=false;
					display = false;
				}
				
			}
			GUI.DrawTexture(closeRect, closeTexture);
			
			
			// The click is handled with the cost computed earlier in this same pass.
			if(GUI.Button(acceptRect, string.Empty,GUIStyle.none) ){
				
				if(Account.GetResourceAmount(ResourceReward.ResourceType.Premium) >= diamondCost)
				{
					Fabric.EventManager.Instance.PostEvent("UiOkButton");
					
					// Nothing changes locally and no diamonds are taken unless Buildings.SpeedUp
					// returns true; on false the window stays open.
					if(Buildings.SpeedUp(houseScript.ID)){
						SpeedUp(houseScript);
						GlobalUIManager.someWindowIsOn = false;
						display = false;
						
						
						// The building-ready quest events are sent by SpeedUp, for a finished
						// construction only. These tutorial transitions repeat the ones inside
						// SpeedUp, and also cover a finished training.
						if(houseScript.type == BuildingType.Decoration && houseScript.state == BuildingState.Removing){
							
							// The local SpeedUp leaves a removed building in the Removing state,
							// so this test matches a decoration that was just removed and resets
							// the action bar for it.
							GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
						}
						
						if(TutorialAgent.state == TutorialState.FINISH_FARM){
							if (houseScript.type == BuildingType.Resource && houseScript.buildingID == 1)//1=Farm
							{
								TutorialAgent.SetState(TutorialState.BUILD_CATBASKET_POPUP);
								GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
							}
						}
						else if(TutorialAgent.state == TutorialState.FINISH_CATBASKET){
							if ( houseScript.type == BuildingType.Unit && houseScript.buildingID == 1)//1=Cat Basket
							{
								TutorialAgent.SetState(TutorialState.START_COMBAT_POPUP);
								GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
							}
							
						}
						else if(TutorialAgent.state == TutorialState.FINISH_DOGHOUSE){
							if ( houseScript.type == BuildingType.Unit && houseScript.buildingID == 2)//2=Dog House
							{
								TutorialAgent.SetState(TutorialState.TRAIN_MORE_CATS_POPUP);
								GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
							}
						}
						else if(TutorialAgent.state == TutorialState.FINISH_TRAINING){
							
							if (houseScript.type == BuildingType.Unit && houseScript.buildingID == 1)//1=Cat Basket
							{
		 
								TutorialAgent.SetState(TutorialState.TRAIN_COMPLETE_POPUP);
								GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
							}
							
						}
						
						
						// The charge comes last, after all state changes, and uses the cost
						// computed in this frame.
						Account.AddResource(ResourceReward.ResourceType.Premium, -diamondCost);
					}
					
					
				}
				else
				{
					//to buy some premium
					GameObject.FindGameObjectWithTag("WantToBuyMore").GetComponent<WantToBuyMore>().Activate(ResourceReward.ResourceType.Premium);
					// The global window flag stays set because the buy-more window takes this
					// one's place.
					GlobalUIManager.someWindowIsOn = true;
					display = false;
					
				}
				
			}
			GUI.DrawTexture(acceptRect, acceptButton);
			
			
			GUI.DrawTexture(diamondRect, diamond);
			// Published on every visible pass, after the button handling.
			requiredPremium = diamondCost;
			
			
			UtilityUI.DropShadowLabel(buttonText,"FINISH NOW FOR",Color.black,skin.GetStyle("FinishNowLeft"));
			
			// The cost drawn on the button is the same value that is charged.
			UtilityUI.DropShadowLabel(buttonRightText,""+diamondCost,Color.black,skin.GetStyle("FinishNowRight"));
			
			
			
			GUI.DrawTexture(clockRect, clock);
			
			// Restores the default matrix so that GUI drawn after this window is not scaled.
			GUI.matrix = Matrix4x4.identity;
		}
	}
	
	/// <summary>
	/// Returns the top centre of the accept button in screen coordinates. It passes the button's
	/// design-space point through the same matrix that DrawUI uses.
	/// </summary>
	public Vector2 GetArrowPositionSpeedUp(){
		Vector3 arrowPlace = Vector3.zero;
		arrowPlace.x +=  acceptRect.x+acceptRect.width*0.5f;
		arrowPlace.y +=  acceptRect.y;
		arrowPlace = GUIScaleHelper.GetTopMatrix().MultiplyPoint(arrowPlace);
		return new Vector2(arrowPlace.x,arrowPlace.y);
	}
	
	/// <summary>
	/// Formats as H:MM:SS, but leaves out the hours part when it is zero, and the minutes part too
	/// when both are zero. 1h05m09s gives "1:05:09", 0h00m45s gives "45", and 2h00m30s gives
	/// "2:00:30". Any other state leaves the span at zero, which gives "00".
	/// </summary>
	private string GetTimeString(){
		
		// The span defaults to zero, so any other state gives the "00" described above.
		TimeSpan timeLeft = new TimeSpan();
		if(houseScript.state == BuildingState.InConstruction){
			timeLeft = houseScript.GetBuildingTimeLeft();
		}else if(houseScript.state == BuildingState.Removing){
			timeLeft = houseScript.GetBuildingTimeLeft();
		}else if(houseScript.state == BuildingState.InCycle){
			timeLeft = houseScript.GetTimeLeft();
		}
		
		timeLeftString =string.Empty;	
		
		// TotalHours is used rather than Hours, so spans of a day or more still show every hour;
		// for example, 26 hours and 5 seconds gives "26:00:05".
		if((int)timeLeft.TotalHours != 0)
		{
			timeLeftString += ((int)timeLeft.TotalHours) + ":";
		}
		
		// Minutes are shown whenever hours are, even when zero: 1h00m09s gives "1:00:09".
		if(timeLeft.Minutes != 0 || (int)timeLeft.TotalHours != 0)
		{
			if(timeLeft.Minutes < 10)
			{
				timeLeftString += "0";
			}
			timeLeftString += timeLeft.Minutes;
			timeLeftString += ":";
		}
		
		if(timeLeft.Seconds != 0)
		{
			if(timeLeft.Seconds < 10)
			{
				timeLeftString += "0";
			}
			timeLeftString += timeLeft.Seconds;
		}
		
		// Zero seconds add "00", so 0h05m00s gives "05:00" and 1h00m00s gives "1:00:00".
		if(timeLeft.Seconds == 0)
			timeLeftString += "00";
		
		return timeLeftString;
	}
	
	/// <summary>
	/// Rounds half up for non-negative input: 2.5 gives 3 and 2.49 gives 2. The cast truncates
	/// toward zero, so for negative input the fraction is negative and the truncated value is
	/// returned; for example, -2.7 gives -2.
	/// </summary>
	public int GetAlaAsteInt(double number){
		
		int returnValue;
		if(number-(int)number < 0.5)
		{
			returnValue = (int) number;
		}
		else{
			returnValue = (int)number + 1;
		}
		return returnValue;
	}
	
	/// <summary>
	/// Applies the finished outcome locally, by state. Construction becomes Ready, removal deletes
	/// the building, and a cycle becomes RewardWaiting; the action bar is then set. DrawUI calls
	/// this only after Buildings.SpeedUp has succeeded.
	/// </summary>
	private void SpeedUp(HouseScript houseScriptToDisplay)
	{
		bool isRemoving = false;   
		
		// This flag is cleared for every state, before the state checks.
		houseScriptToDisplay.inConstruction = false;
		if(houseScriptToDisplay.state == BuildingState.InConstruction)
		{
			
			// A new level 1 unit building is filled at once with its maximum unit count, and unit
			// quests are checked.
			if(houseScriptToDisplay.level == 1 && houseScriptToDisplay.type == BuildingType.Unit && houseScriptToDisplay.state == BuildingState.InConstruction)
			{
				PlayerArmyInformation.AddUnits(UnitBuildings.GetBuildingInformation(houseScriptToDisplay.buildingID).unitID, (int)houseScriptToDisplay.ID, UnitBuildings.GetStatistics(houseScriptToDisplay.buildingID, houseScriptToDisplay.level).maxUnits);				  
				PlayerArmyInformation.CheckQuestUnitStuff(UnitBuildings.GetBuildingInformation(houseScriptToDisplay.buildingID).unitID);
			}
			
			
			
			
			Debug.Log("houseLevel upgraded "+houseScriptToDisplay.level);
			if(houseScriptToDisplay.level == 1)
				FlurryAgent.Instance.logSpeedup(1,"constructed "+houseScriptToDisplay.buildingID);
			else
				FlurryAgent.Instance.logSpeedup(1,"upgraded "+houseScriptToDisplay.buildingID);
			
			
			// The local state changes to Ready after the unit and logging steps and before the
			// server state is updated.
			houseScriptToDisplay.state = BuildingState.Ready;
			GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>().houseInconstruction = false;
			// The server state is set to Ready after construction and to RewardWaiting after a
			// cycle.
			Buildings.ChangeBuildingState(houseScriptToDisplay.ID, (byte)BuildingState.Ready);
			
			// Destroys every object tagged ConstructionSite in the scene, not only the ones
			// belonging to this building.
			foreach(GameObject siteMonument in GameObject.FindGameObjectsWithTag("ConstructionSite"))
			{
				Destroy(siteMonument);
			}
			
			Destroy(houseScriptToDisplay.destroyThisParticleWhenBuildingIsReady);
			Destroy(houseScriptToDisplay.destroyThisParticleTooWhenBuildingIsReady);
			
			// Spawns the building-ready effect at the building's world centre.
			GameObject effectPrefab = VillageAssetLinker.GetVillageParticle("buildingReady");
			GameObject newEffect = (GameObject)Instantiate(effectPrefab);
			newEffect.transform.position = houseScriptToDisplay.worldCenterPos;
			// Quest events are sent only for level 1, that is, new constructions, and not for
			// upgrades.
			if(houseScriptToDisplay.type == BuildingType.Resource){
				if(houseScriptToDisplay.level == 1){
					QuestComInterface.SendEvent(QuestComInterface.GameEvent.RESOURCEBUILDING_READY, (int)houseScriptToDisplay.buildingID,1);
				}
				
			}
			else if(houseScriptToDisplay.type == BuildingType.Unit){
				if(houseScriptToDisplay.level == 1)
					QuestComInterface.SendEvent(QuestComInterface.GameEvent.UNITBUILDING_READY, (int)houseScriptToDisplay.buildingID,1);
			}
			
			if(TutorialAgent.state == TutorialState.FINISH_FARM){
				if (houseScriptToDisplay.type == BuildingType.Resource && houseScriptToDisplay.buildingID == 1)//1=Farm
				{
					TutorialAgent.SetState(TutorialState.BUILD_CATBASKET_POPUP);
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
				}
			}
			else if(TutorialAgent.state == TutorialState.FINISH_CATBASKET){
				if ( houseScriptToDisplay.type == BuildingType.Unit && houseScriptToDisplay.buildingID == 1)//1=Cat Basket
				{
					TutorialAgent.SetState(TutorialState.START_COMBAT_POPUP);
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
				}
				
			}
			else if(TutorialAgent.state == TutorialState.FINISH_DOGHOUSE){
				if ( houseScriptToDisplay.type == BuildingType.Unit && houseScriptToDisplay.buildingID == 2)//2=Dog House
				{
					TutorialAgent.SetState(TutorialState.TRAIN_MORE_CATS_POPUP);
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
				}
			}
			else if(TutorialAgent.state == TutorialState.FINISH_TRAINING){
				if (houseScriptToDisplay.type == BuildingType.Unit && houseScriptToDisplay.buildingID == 1)//1=Cat Basket
				{
					TutorialAgent.SetState(TutorialState.TRAIN_COMPLETE_POPUP);
					GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
				}
				
			}
			
			
			// Snaps the building to ground height y = 0.
			houseScriptToDisplay.gameObject.transform.position = new Vector3(houseScriptToDisplay.gameObject.transform.position.x,0,houseScriptToDisplay.gameObject.transform.position.z);
			Fabric.EventManager.Instance.PostEvent("BuildBigBuildingBuilt");
		}
		else if(houseScriptToDisplay.state == BuildingState.Removing){
			// Marks a removal so that the action bar at the end goes neutral instead of pointing
			// at the destroyed building.
			isRemoving = true;
			
			Debug.Log("3. remove");
			// Frees the building's grid squares before it is removed on the server and its object
			// is destroyed.
			GlobalUIManager.microVillageUI.testGrid.UnReserve(houseScriptToDisplay.worldPositionSquares);
			Buildings.RemoveBuilding(houseScriptToDisplay.ID);
			
			
			
			
			
			Fabric.EventManager.Instance.PostEvent("CombatCastleCollapse");
			Destroy(houseScriptToDisplay.gameObject);
			
		}
		else if(houseScriptToDisplay.state == BuildingState.InCycle)
		{
			// Logs the diamond cost charged for the cycle.
			FlurryAgent.Instance.logSpeedup(diamondCost,"finished cycle "+houseScriptToDisplay.buildingID);
			// Changes the local state first; the matching server state follows.
			houseScriptToDisplay.state = BuildingState.RewardWaiting;
			
			Buildings.ChangeBuildingState(houseScriptToDisplay.ID, (byte)BuildingState.RewardWaiting);
			// Destroys only the first object found with the produceParticle tag.
			Destroy(GameObject.FindGameObjectWithTag("produceParticle"));
			
		}
		// After the tutorial, the action bar shows the sped-up building according to its type.
		// During the tutorial, or after a removal, the bar goes neutral.
		if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED && ! isRemoving)
		{
			
			if (houseScriptToDisplay.type == BuildingType.Unit)
			{
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit,
				                                          UnitBuildings.GetBuildingInformation(houseScriptToDisplay.buildingID).unitID,houseScriptToDisplay);
			}
			else if (houseScriptToDisplay.type == BuildingType.Resource)
			{
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Resource,
				                                          0,houseScriptToDisplay);
			}else if (houseScriptToDisplay.type == BuildingType.Decoration)
			{
				GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Decoration,
				                                          0,houseScriptToDisplay);
			}
		}else{
			GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
		}
		
	}
	
	
}
