/*
 * Training window that turns coins into pets for one unit building. Active records the building
 * and unit, derives the exchange rate and opens the window. DrawUI, called every GUI pass, reads
 * the slider to choose a pet count and shows cost and build time. On Train it deducts coins and
 * starts a production cycle, or opens the buy-more window when coins fall short. Start builds the
 * layout once on a 1024-wide virtual screen, and DrawUI and GetArrowPositionTrain use the same
 * scale-and-shift matrix.
 */
using System;
using Fabric;
using UnityEngine;

public class CurrencyConverter : MonoBehaviour {

	public bool  display;
	
	private Rect rectangle;
	private Rect background;
	public GUISkin skin;
	public Rect sliderRect;
	public Rect sliderBackgroundRect;
	public Rect sliderButtonRect;
	Rect closeRectangle;
	
	public Rect coinRectangle;
	public Rect unitRectangle;
	
	Texture convertButtonTexture;
	Rect convertButtonRectangle;
	Rect coinsTitleRectangle;
	Rect unitsTitleRectangle;
	Rect coinsToConvertRectangle;
	Rect unitsToGetRectangle;
	Rect timeRectangle;
	Rect railRectangle;
	
	
	Texture2D closeTexture;
	private Texture2D railTexture;
	private Texture2D sliderTexture;
	private Texture2D clockTexture;
	private Rect clockRectangle;
	
	int unitID;
	public float exchangeRate = 4;
	int width = 400;
	int height = 200;
	int sliderButtonWidth = 0;	
	
	TimeSpan closeTimer;
	private HouseScript selectedHouseScript;
	AnotherSlider slider = new AnotherSlider();
	private int unitCost = 5;
	private Vector3 scaleVector; 
	private Vector3 matrixMove;
	private Vector2 resolution;
	private float moveMatrixY;
	public Rect sliderAreaRectangle;
	void Start()
	{		
		resolution = new Vector2(1024, 768);
		// The scale comes from width alone, and half of moveMatrixY shifts the layout up to centre
		// it vertically. At 1920x1080 the scale is 1.875 and 768*1.875-1080 = 360, so the layout
		// moves up 180.
		scaleVector = new Vector3(((float)Screen.width)/1024, ((float)Screen.width)/1024, 1);
		moveMatrixY = (768*scaleVector.x) - Screen.height;
		width = 651;
		height = 521;
		rectangle = new Rect(resolution.x * .5f - width * .5f, resolution.y * .5f - height * .5f, width, height);
		background = new Rect(0, 0, width, height);
		
		// The handle starts at the right end of the inspector-set area, which is the full amount,
		// at a fixed y of 378.
		slider.InitializeSlider(VillageAssetLinker.GetVillageGUITexture("slider"),sliderAreaRectangle, new Rect(sliderAreaRectangle.x + sliderAreaRectangle.width - 64, 378, 64, 64), scaleVector);
		
		railTexture = VillageAssetLinker.GetVillageGUITexture("converterRail");
		railRectangle = new Rect((rectangle.width - railTexture.width)*0.5f, rectangle.height*0.53f, railTexture.width, railTexture.height);
		
		closeTexture = VillageAssetLinker.GetVillageGUITexture("closeButton");
		// The close and convert buttons include rectangle.x and y, because they are drawn outside
		// the group.
		closeRectangle = new Rect(rectangle.x + (rectangle.width) - closeTexture.width*0.8f, rectangle.y - (closeTexture.height * 0.2f), closeTexture.width, closeTexture.height);

		convertButtonTexture = VillageAssetLinker.GetVillageGUITexture("acceptButton");
		convertButtonRectangle = new Rect(rectangle.x + rectangle.width * 0.5f - convertButtonTexture.width * 0.5f, rectangle.y + rectangle.height -convertButtonTexture.height*0.7f ,convertButtonTexture.width, convertButtonTexture.height);
		

		// Icons
		
		coinRectangle = new Rect(rectangle.width * 0.22f - 10, 75, 230, 160);
		unitRectangle = new Rect(rectangle.width * 0.78f - 140, 80, 150, 150);
		
		// Texts
		
		
		coinsTitleRectangle = new Rect(coinRectangle.x + coinRectangle.width * 0.5f - 100, 45, 100, 30);
		unitsTitleRectangle = new Rect(unitRectangle.x + unitRectangle.width * 0.5f - 50, 45, 100, 30);
		
		coinsToConvertRectangle = new Rect(coinRectangle.x + coinRectangle.width * .5f - 150, 220, 200, 30);
		unitsToGetRectangle = new Rect(unitRectangle.x + unitRectangle.width * 0.5f - 35, 220, 70, 30);

		timeRectangle = new Rect(rectangle.width * 0.25f, rectangle.height * 0.68f, 300, 50);
		clockTexture = VillageAssetLinker.GetVillageGUITexture("clock");
		clockRectangle = new Rect(rectangle.width * 0.15f, timeRectangle.y - 15, clockTexture.width, clockTexture.height);
	}
	
	/// <summary>
	/// Active must run before DrawUI shows the window, since DrawUI reads selectedHouseScript on
	/// every displayed pass.
	/// </summary>
	public void Active(int unitIDToConvert, HouseScript house)
	{
		GlobalUIManager.camera.cameraActive = false;
		GlobalUIManager.someWindowIsOn = true;
		unitID = unitIDToConvert;
		this.selectedHouseScript = house;
		GlobalUIManager.infoWindowOn = true;
		UnitBuildingInformation information = UnitBuildings.GetBuildingInformation((int)house.buildingID);
		unitCost = information.unitCost;
		Debug.Log ("unitCost: " + unitCost);
		if(unitCost != 0){
			Debug.Log ("SOMETHING IS OKAY");
			// For example, unitCost 5 gives 0.2 pets per coin. A cost of zero falls back to 0.1.
			exchangeRate = 1f/unitCost;
		}else{
			Debug.Log ("SOMETHING IS WRONG!");
			exchangeRate = 0.1f;
		}
		display = true;
	}
	
	public void DrawUI() 
	{
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,-moveMatrixY*0.5f,0), Quaternion.identity, scaleVector);
		if(skin)
			GUI.skin = skin;
		if(display)
		{
			GUI.BeginGroup(rectangle);
			GUI.Box(background, string.Empty);
			
			
			// TO BE CONVERTED
			
			float capacityLeft = selectedHouseScript.GetMaxUnits()-PlayerArmyInformation.GetUnitsInBuilding((int)selectedHouseScript.ID)-1;
			float cost = capacityLeft * unitCost;
			
			int totalCost = (int)cost;
			
			int coinsToConvert = slider.GetPercentageInCoins(totalCost);
			// A full building makes totalCost negative, which gives a negative reading that is
			// clamped here.
			if(coinsToConvert < 0)
				coinsToConvert = 0;
			
			// TO BE GOT
			
			int unitsToGetCount = Mathf.RoundToInt(coinsToConvert * exchangeRate);
			if(unitsToGetCount > selectedHouseScript.GetMaxUnits())
				unitsToGetCount = selectedHouseScript.GetMaxUnits();
			else if(unitsToGetCount < 0)
				unitsToGetCount = 0;
			// START: ADD ONE
			
			unitsToGetCount += 1;
			// The cost is recomputed from the whole pet count, so the price shown matches the
			// count exactly. The minimum is one pet for one unitCost.
			coinsToConvert = unitsToGetCount * unitCost;
			
			// END
			
			GUI.DrawTexture(coinRectangle, VillageAssetLinker.GetVillageGUITexture("Currency"));
			GUI.DrawTexture(unitRectangle, VillageAssetLinker.GetVillageGUITexture("Unit" + unitID));
			
			UtilityUI.DropShadowLabel(unitsToGetRectangle, "" + unitsToGetCount, Color.black, skin.GetStyle("UnitConvertFontBig"));
			UtilityUI.DropShadowLabel(coinsTitleRectangle, "COST", Color.black, skin.GetStyle("UnitConvertFont"));
			UtilityUI.DropShadowLabel(unitsTitleRectangle, "PETS", Color.black, skin.GetStyle("UnitConvertFont"));
			GUI.DrawTexture(railRectangle, railTexture);
			GUI.DrawTexture(clockRectangle, clockTexture);
			UtilityUI.DropShadowLabel(timeRectangle, GetFormattedTime(selectedHouseScript.GetBuildingTime(unitsToGetCount)) + "",Color.black, skin.GetStyle("UnitConvertFontBig"));
			bool hasEnoughCoins = false;
			if(unitsToGetCount > 0 && Account.GetResourceAmount(ResourceReward.ResourceType.Currency) >= coinsToConvert)
			{
				hasEnoughCoins = true;	
			}
			// Both branches use the same texture. Only the label style differs: the denied font is
			// used for a non-zero cost the balance cannot cover.
			if(hasEnoughCoins)
			{
				convertButtonTexture = VillageAssetLinker.GetVillageGUITexture("acceptButton");
				UtilityUI.DropShadowLabel(coinsToConvertRectangle, "" + coinsToConvert, Color.black, skin.GetStyle("UnitConvertFontBig"));
			}
			else
			{
				convertButtonTexture = VillageAssetLinker.GetVillageGUITexture("acceptButton");
				if(coinsToConvert == 0)
				{
					UtilityUI.DropShadowLabel(coinsToConvertRectangle, "" + coinsToConvert, Color.black, skin.GetStyle("UnitConvertFontBig"));
				}
				else
				{
					UtilityUI.DropShadowLabel(coinsToConvertRectangle, "" + coinsToConvert, Color.black, skin.GetStyle("UnitConvertDeniedFont"));
				}
			}
			
			GUI.EndGroup();			
			if(GUI.Button(convertButtonRectangle, convertButtonTexture, GUIStyle.none))
			{
				if(unitsToGetCount != 0)
				{
					if(hasEnoughCoins)
					{
						// The balance is checked again just before deducting.
						if(Account.GetResourceAmount(ResourceReward.ResourceType.Currency) >= coinsToConvert)
						{
							EventManager.Instance.PostEvent("UiOkButton");
							
							// A negative amount deducts coins, and the cycle starts only if
							// AddResource succeeds. The window closes either way.
							if(Account.AddResource(ResourceReward.ResourceType.Currency, -coinsToConvert))
							{
								// The cycle holds the pets shown, unitsToGetCount, which must fit
								// in a byte.
								Buildings.StartCycle(selectedHouseScript.ID,(byte)unitsToGetCount);
								Buildings.ChangeBuildingState(selectedHouseScript.ID, (int)BuildingState.InCycle);
								
								selectedHouseScript.state = BuildingState.InCycle;
								
								// For example, a produce speed of 30 and 10 pets give 30*10 = 300
								// seconds.
								int totalBuildTime = UnitBuildings.GetBuildingInformation((int)selectedHouseScript.buildingID).unitProduceSpeed * unitsToGetCount;
								selectedHouseScript.buildTime = totalBuildTime;
								
								display = false;
								GlobalUIManager.someWindowIsOn = false;
								
								// After the tutorial the action bar switches to this building's
								// unit. During the tutorial it goes neutral, and one step advances
								// only when building 1 of Unit type trains.
								if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
								{																		
									GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Unit,
											UnitBuildings.GetBuildingInformation((int)selectedHouseScript.buildingID).unitID, 
											selectedHouseScript);
								}
								else
								{
									GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral,0,null);
								}
								
								if(TutorialAgent.state == TutorialState.SELECT_TRAIN && selectedHouseScript.buildingID == 1 && selectedHouseScript.type == BuildingType.Unit)
								{
									TutorialAgent.SetState(TutorialState.SPEEDUP_TRAINING_POPUP);
								}
							}
							
							display = false;
							GlobalUIManager.currencyConverterOn = false;
							Debug.Log ("Trainning loggic finished");
						}
						else
						{
							GameObject.FindGameObjectWithTag("WantToBuyMore").GetComponent<WantToBuyMore>().Activate(ResourceReward.ResourceType.Currency);
							GlobalUIManager.someWindowIsOn = true;
							display = false;
							GlobalUIManager.currencyConverterOn = false;
							EventManager.Instance.PostEvent("UiOkButton");
						}
						
						GlobalUIManager.infoWindowOn = false;
					}
					else
					{
						/* DON'T HAVE ENOUGH COINS */
						GameObject.FindGameObjectWithTag("WantToBuyMore").GetComponent<WantToBuyMore>().Activate(ResourceReward.ResourceType.Currency);
						GlobalUIManager.someWindowIsOn = true;
						display = false;
						GlobalUIManager.currencyConverterOn = false;
						EventManager.Instance.PostEvent("UiOkButton");
						
						GlobalUIManager.infoWindowOn = false;
					}
				}
			}
			UtilityUI.DropShadowLabel(convertButtonRectangle, "Train",Color.black, skin.GetStyle("UnitConvertFont"));
			
			if(GUI.Button(closeRectangle, closeTexture, GUIStyle.none))
			{
				// Closing works only once the tutorial is finished.
				if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
				{
					EventManager.Instance.PostEvent("UiCancelButton");
					display = false;
					GlobalUIManager.currencyConverterOn = false;
					GlobalUIManager.infoWindowOn = false;
					GlobalUIManager.someWindowIsOn = false;
				}
			}
			// The handle is updated after the coin amount was read. The figures shown therefore
			// use the position from the previous pass.
			slider.area = sliderAreaRectangle;
			slider.UpdateSlider();
			slider.DrawSlider();			
		}
			// The matrix is reset on every call, even when the window is hidden.
			GUI.matrix = Matrix4x4.identity;
	}
	
	/// <summary>
	/// Returns the top-centre of the Train button mapped through DrawUI's matrix. At scale 2 with
	/// no shift, a point at 400,300 becomes 800,600.
	/// </summary>
	public Vector2 GetArrowPositionTrain()
	{
		Vector3 buttonPos = Vector3.zero;
		buttonPos.x += convertButtonRectangle.x + convertButtonRectangle.width*0.5f;
		buttonPos.y += convertButtonRectangle.y;
		
		buttonPos = (Matrix4x4.TRS(new Vector3(0,-moveMatrixY*0.5f,0), Quaternion.identity, scaleVector)).MultiplyPoint(buttonPos);
		return new Vector2(buttonPos.x, buttonPos.y);
	}
	
	/// <summary>
	/// For example, 3725 seconds gives "01 h 02 min 05 sec" and 120 gives "02 min". TotalHours
	/// folds whole days into the hour count.
	/// </summary>
	string GetFormattedTime(int seconds)
	{
		TimeSpan time = new TimeSpan(0,0, seconds);
		string buildTimeString = "";
		if((int)time.TotalHours > 0)
		{
			buildTimeString += GetZeroAddedString((int)time.TotalHours) + " h ";
		}
		buildTimeString += GetZeroAddedString(time.Minutes) + " min";
		if(time.Seconds > 0)
		{
			buildTimeString += " " + GetZeroAddedString(time.Seconds) + " sec";
		}
		return buildTimeString;	
	}
	string GetZeroAddedString(int number)
	{
		// Values of 9 or less get a leading zero, so 5 becomes "05".
		if(number-9<= 0)
		{
			return "0"+number.ToString();
		}
		else
			return number.ToString();
	}
	/// <summary>
	/// Each call takes the frame time off closeTimer. Above 3000 ms the button is kept at 32x32.
	/// Below that, its width is multiplied by the remaining share on every call, so shrinking
	/// compounds. At zero or below the window closes, so a call with the default zero timer closes
	/// at once.
	/// </summary>
	void Close()
	{
		if(closeTimer.TotalMilliseconds > 0)
		{
			closeTimer -= new TimeSpan(0,0,0,0,(int)(Time.deltaTime*1000));
			if(closeTimer.TotalMilliseconds>3000)
			{
				Debug.Log ("O");
				closeRectangle = new Rect(closeRectangle.x, closeRectangle.y,32,32);
			}
			else
			{
				Debug.Log ("fdsagls??a "+closeTimer.TotalMilliseconds+""+closeTimer.TotalMilliseconds/3000);
				closeRectangle.width = closeRectangle.width*(float)(closeTimer.TotalMilliseconds/3000);
			}
		}
		if(closeTimer.TotalMilliseconds <= 0)
		{
			Debug.Log ("CLOSED");
			closeTimer = new TimeSpan(0,0,0);
			EventManager.Instance.PostEvent("UiOkButton");
			display = false;
			GlobalUIManager.currencyConverterOn = false;
		}
	}
}
