/*
 * Draws the player status HUD: a level badge, an experience bar, and coin and premium counters
 * that also act as buttons for opening the currency window. Start reads the starting amounts from
 * the account and picks a uniform GUI scale. DrawUI must run inside an OnGUI pass, because it uses
 * Unity's GUI calls. It builds its layout once, on its second call; after that, each call eases
 * the shown numbers toward the account values and tints the bar. The shown values stay in fields
 * between calls, so the counters roll smoothly instead of jumping.
 */
using UnityEngine;

public class PlayerStatsBar : MonoBehaviour
{
	/// <summary>
	/// Uniform GUI scale taken from the screen width over a 1024-pixel design width, so a 2048-wide
	/// screen gives 2 on both axes.
	/// </summary>
	Vector3 matrixScale;
	public Color barColor;

	Rect coinRectangle, premiumRectangle;
	Rect levelRectangle, experienceBar;
	Rect experienceRectangle;


	ProgressBar experienceProgressBar = new ProgressBar();

	public Rect woodRectangle;

	int drawMoney, drawPremium;
	int drawWood, drawIron;
	int increaseSpeed = 1;
	
	float currentMoneyVelocity;
	/// <summary>
	/// Float copies of the shown money and premium. Damping these instead of the rounded ints keeps
	/// progress smaller than one unit between frames, so the count does not stall.
	/// </summary>
	float dirtyMoney;

	float currentPremiumVelocity;
	float dirtyPremium;
	float dirtyExperience;
	public float smoothFixCurve = 1.2f;
	private bool moneyDiffers;

	float smoothSpeed = 0.1f;
	public float experienceSmoothSpeed = 0.8f;
	float currentVelocityC, currentVelocityP, currentVelocityW, currentVelocityI, currentVelocityE;
	int moneyStartAmount;
	public int drawExperience;
	int experienceStartSpeed;
	PlayerLevelInformation currentLevel, nextLevel;
	public bool display = true;

	Texture2D levelBackground, experienceButtonBackground;
	Texture2D premiumTexture, coinTexture;

	/// <summary>
	/// Counter for building the layout late: it starts at 1, the layout is built on the call that
	/// sees 2, and it is then parked at 10 so the layout is never rebuilt.
	/// </summary>
	int updateNumber = 1;

	public GUISkin skin;
	public Texture2D puppyIcon;

	/// <summary>
	/// Added to the level span when computing the tint fraction, and it also lowers the tint
	/// threshold to 0.9 minus this value.
	/// </summary>
	public float colorClipFromWhite = 0.4f;
	
	void Start ()
	{
		drawMoney = Account.GetResourceAmount(ResourceReward.ResourceType.Currency);
		dirtyMoney = drawMoney;

		drawPremium = Account.GetResourceAmount(ResourceReward.ResourceType.Premium);
		dirtyPremium = drawPremium;

		drawWood = Account.GetResourceAmount(ResourceReward.ResourceType.Wood);
		drawIron = Account.GetResourceAmount(ResourceReward.ResourceType.Iron);

		float widthScale = Screen.width/1024f;
		float heightScale = Screen.width/1024f;
		if (widthScale > 1024)
		{
			widthScale = 1024;
		}
		if (heightScale > 1024)
		{
			heightScale = 1024;
		}

		matrixScale = new Vector3(widthScale, heightScale, 1);

		// Starts the bar at the experience already earned inside the current level, so it does not
		// animate up from zero on load.
		drawExperience = Account.PlayerExperience - PlayerLevels.GetLevelInformation(Account.PlayerLevel).requiredExperience;

	}

	float smoothDampTime = 1;

	public void DrawUI()
	{
		if (skin)
		{
			GUI.skin = skin;
		}

		// Textures and element areas are read here, on the second call, rather than in Start;
		// everything drawn below depends on these rectangles.
		if (updateNumber == 2)
		{
			coinRectangle = GUIElementLoader.GetElement ("coinButton").area;
			premiumRectangle = GUIElementLoader.GetElement ("premiumButton").area;
			experienceRectangle = GUIElementLoader.GetElement ("experienceButton").area;

			woodRectangle = GUIElementLoader.GetElement ("woodButton").GetRectangle();

			levelBackground = VillageAssetLinker.GetVillageGUITexture("levelBackground");
			experienceButtonBackground = VillageAssetLinker.GetVillageGUITexture("experienceButton");
			premiumTexture = VillageAssetLinker.GetVillageGUITexture("premiumButton");
			coinTexture = VillageAssetLinker.GetVillageGUITexture("coinButton");

			// Lays everything out from the level badge. With a 200-wide badge, the experience box
			// sits at x 100, the badge at x 0 and y 10, and the bar starts at x 112; coin and
			// premium follow to the right with gaps of 20 and 10 pixels.
			experienceRectangle = new Rect(levelBackground.width*0.5f, 20, experienceButtonBackground.width, experienceButtonBackground.height);
			levelRectangle = new Rect(experienceRectangle.x - levelBackground.width*0.5f, experienceRectangle.y - 10, levelBackground.width, levelBackground.height);
			experienceBar = new Rect(levelRectangle.x + levelRectangle.width*0.56f, experienceRectangle.y + 17,235,28);

			coinRectangle = new Rect (experienceRectangle.x + experienceRectangle.width + 20, 20, coinTexture.width, coinTexture.height);
			premiumRectangle = new Rect(coinRectangle.x + coinRectangle.width + 10, 20, premiumTexture.width, premiumTexture.height);

			// These starting values, 33 of 100, hold only until the experience code below sets the
			// real values.
			experienceProgressBar.area = experienceBar;
			experienceProgressBar.fillColor = barColor;
			experienceProgressBar.drawBackground = false;
			experienceProgressBar.display = true;
			experienceProgressBar.maxValue = 100;
			experienceProgressBar.currentValue = 33;
			updateNumber = 10;
		}
		else
		{
			if (updateNumber < 2)
			{
				updateNumber++;
			}
		}
		
		if (display)
		{
		// Nothing is drawn while another window is open, unless that window is the currency
		// converter.
		if (GlobalUIManager.AreWindowsClosed() || GlobalUIManager.currencyConverter.display)
		{
#region experience code
			if (PlayerLevels.DataLoaded)
			{
				currentLevel = PlayerLevels.GetLevelInformation(Account.PlayerLevel);
				nextLevel = PlayerLevels.GetLevelInformation(Account.PlayerLevel+1);

				int totalExperienceForLevel = Account.PlayerExperience - currentLevel.requiredExperience;

				// The added clip value keeps the divisor above zero when nothing has been earned
				// in the level. For example, 5 shown of 10 with a clip of 0.4 gives 5 / 10.4,
				// about 0.48.
				float percentOfLevel = drawExperience / (totalExperienceForLevel + colorClipFromWhite);

				Color newColor;

				// Below the threshold (0.5 with the default clip), the colour moves toward white
				// as the fraction grows; above it, the colour moves back toward the bar colour. So
				// 0.48 is about half white, while 0.95 is only 5 percent white.
				if (percentOfLevel < 0.9f - colorClipFromWhite)
                {
                    newColor = new Color(
                    barColor.r + (1 - barColor.r) * percentOfLevel, 
                    barColor.g + (1 - barColor.g) * percentOfLevel, 
                    barColor.b + (1 - barColor.b) * percentOfLevel);
				}
				else
				{
                    newColor = new Color(
                    barColor.r + (1 - barColor.r) * (1 - percentOfLevel),
                    barColor.g + (1 - barColor.g) * (1 - percentOfLevel),
                    barColor.b + (1 - barColor.b) * (1 - percentOfLevel));
					}
					
				// Once the shown value has caught up, the bar returns to its plain colour.
				if (drawExperience >= totalExperienceForLevel)
				{
					newColor = barColor;
				}

				experienceProgressBar.fillColor = newColor;
				experienceProgressBar.SetFillColor(newColor);

			}
#endregion
			// The scale applies only to the drawing below; all rectangles are in 1024-wide design
			// units.
			GUI.matrix = Matrix4x4.Scale(matrixScale);
			// A click opens the currency window only after the tutorial, with no other window open
			// and outside edit mode, and the sound plays first.
			if (GUI.Button(coinRectangle, coinTexture, GUIStyle.none) && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED && GlobalUIManager.AreWindowsClosed() && !GlobalUIManager.microVillageUI.editMode)
			{
				Fabric.EventManager.Instance.PostEvent("UiOkButton");
				GlobalUIManager.buildingBuyMenu.OpenCurrencyWindow(ResourceReward.ResourceType.Currency);
			}
			NewUpdateMoney();
			UtilityUI.DropShadowLabel(coinRectangle,"" + drawMoney, Color.black, skin.GetStyle("NewCurrencyFont"));


			if (GUI.Button(premiumRectangle, premiumTexture, GUIStyle.none) && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED && GlobalUIManager.AreWindowsClosed() && !GlobalUIManager.microVillageUI.editMode)
			{
				Fabric.EventManager.Instance.PostEvent("UiOkButton");
				GlobalUIManager.buildingBuyMenu.OpenCurrencyWindow(ResourceReward.ResourceType.Premium);
			}
			UtilityUI.DropShadowLabel(premiumRectangle, ""+drawPremium, Color.black, skin.GetStyle("NewPremiumFont"));

#region experience display
			GUI.DrawTexture(experienceRectangle, VillageAssetLinker.GetVillageGUITexture("experienceButton"));
			#region experience bar
			if (PlayerLevels.DataLoaded)
			{
				if (currentLevel != null && nextLevel != null)
				{
					// Aiming 20 percent past the real in-level experience, with the default curve
					// of 1.2, makes the damped value reach and cross it instead of creeping toward
					// it. The clamp below then stops it exactly there: 50 earned aims at 60 and is
					// held at 50.
					int targetExperience = (int)((Account.PlayerExperience-currentLevel.requiredExperience) * smoothFixCurve);
					drawExperience = (int)Mathf.SmoothDamp(drawExperience, targetExperience
						, ref currentVelocityE, experienceSmoothSpeed);

					if (drawExperience > Account.PlayerExperience-currentLevel.requiredExperience)
					{
						drawExperience = Account.PlayerExperience-currentLevel.requiredExperience;
					}
					experienceProgressBar.currentValue = drawExperience;
					// The bar's range is this level's span, the experience between the current and
					// next level thresholds.
					experienceProgressBar.maxValue = nextLevel.requiredExperience - currentLevel.requiredExperience;
				}
				else if (currentLevel != null)
				{
				    // With no next level, the bar is shown full.
				    experienceProgressBar.currentValue = 1;
					experienceProgressBar.maxValue =  1;
				}
			}
			
			experienceProgressBar.Draw();
			#endregion

			#region draw level and crumpets
			GUI.DrawTexture(levelRectangle, levelBackground);
			UtilityUI.DropShadowLabel (new Rect (levelRectangle.x + levelRectangle.width*0.065f, levelRectangle.y - levelRectangle.height*0.0579f, 
			                                     levelRectangle.width*0.57f, levelRectangle.height*0.76f), Account.PlayerLevel.ToString(), Color.black, skin.GetStyle("PlayerLevel"));
			// The label shows kittens saved against the next level's required experience, and a
			// negative total is shown as 0.
			if (nextLevel != null && currentLevel != null)
			{
				int saved = Account.GetTotalOfKittensSaved();
				int maxTotal = PlayerLevels.GetLevelInformation(Account.PlayerLevel+1).requiredExperience;
				if (saved < 0)
				{
					saved = 0;
				}
					
				UtilityUI.DropShadowLabel (new Rect (experienceProgressBar.area.x - 20, experienceProgressBar.area.y, 
					                                     experienceProgressBar.area.width, experienceProgressBar.area.height), saved + " / " + maxTotal, Color.black, 
					                           skin.GetStyle("NewCenteredFont"));
				GUI.DrawTexture (new Rect(experienceProgressBar.area.x + experienceProgressBar.area.width*0.5f + 58, experienceProgressBar.area.y - 20, 
					                          puppyIcon.width*0.46f, puppyIcon.height*0.46f), puppyIcon);
			}
			else if (currentLevel != null)
			{
				// At the top level, both sides of the label show the saved total.
				int saved = Account.GetTotalOfKittensSaved();
				int total = Account.GetTotalOfKittensSaved();
				UtilityUI.DropShadowLabel (new Rect (experienceProgressBar.area.x - 20, experienceProgressBar.area.y, 
					experienceProgressBar.area.width, experienceProgressBar.area.height), saved + " / " + total, Color.black, 
					skin.GetStyle("NewCenteredFont"));
				GUI.DrawTexture (new Rect(experienceProgressBar.area.x + experienceProgressBar.area.width*0.5f + 58, experienceProgressBar.area.y - 20, 
				puppyIcon.width*0.46f, puppyIcon.height*0.46f), puppyIcon);
			}
			#endregion
		}
#endregion
		}
	}
	void UpdateDrawNumbers()
	{
		// Money is damped from the amount recorded when a change was first seen, not from the last
		// shown value; the other three resources damp from their own last shown amounts.
		drawMoney = (int)Mathf.SmoothDamp(moneyStartAmount, Account.GetResourceAmount
			(ResourceReward.ResourceType.Currency), ref currentVelocityC, smoothSpeed);

		drawPremium = (int)Mathf.SmoothDamp(drawPremium, 
			Account.GetResourceAmount(ResourceReward.ResourceType.Premium), ref currentVelocityP, smoothSpeed);

		drawWood = (int)Mathf.SmoothDamp(drawWood, 
			Account.GetResourceAmount(ResourceReward.ResourceType.Wood), ref currentVelocityW, smoothSpeed);

		drawIron = (int)Mathf.SmoothDamp(drawIron, 
			Account.GetResourceAmount(ResourceReward.ResourceType.Iron), ref currentVelocityI, smoothSpeed);

		// moneyDiffers makes the start amount be recorded only once per change, and it clears when
		// the shown money matches the account.
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Currency) != drawMoney && !moneyDiffers)
		{
			Debug.Log("Scrolling started");
			moneyStartAmount = drawMoney;
			moneyDiffers = true;
		}
		else
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Currency) == drawMoney)
		{
			Debug.Log("Scrolling ended");
			moneyDiffers = false;
		}
	}

	void NewUpdateMoney()
	{
		int newAmount = Account.GetResourceAmount(ResourceReward.ResourceType.Currency);
		// Damping runs only while the shown and real amounts differ; smoothDampTime sets roughly
		// how long the count takes to reach the new amount.
		if(newAmount != drawMoney)
		{	
			dirtyMoney =  Mathf.SmoothDamp(dirtyMoney,newAmount, ref currentMoneyVelocity, smoothDampTime);
			drawMoney = Mathf.RoundToInt(dirtyMoney);
		}

		newAmount = Account.GetResourceAmount(ResourceReward.ResourceType.Premium);
		if(newAmount != drawPremium)
		{	
			dirtyPremium =  Mathf.SmoothDamp(dirtyPremium,newAmount, ref currentPremiumVelocity, smoothDampTime);
			drawPremium = Mathf.RoundToInt(dirtyPremium);
		}

	}

	void OldUpdateMoney()
	{
		#region old scrolling
		// Steps each shown amount by increaseSpeed per call toward the account value, so with the
		// default of 1 a gap of 500 takes 500 calls.
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Currency) > drawMoney)
		{
			drawMoney += increaseSpeed;
		}
		else
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Currency) < drawMoney)
		{
			drawMoney -= increaseSpeed;
		}
		
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Premium) > drawPremium)
		{
			drawPremium += increaseSpeed;
		}
		else
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Premium) < drawPremium)
		{
			drawPremium -= increaseSpeed;
		}

		if(Account.GetResourceAmount(ResourceReward.ResourceType.Wood) > drawWood)
		{
			drawWood += increaseSpeed;
		}
		else
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Wood) < drawWood)
		{
			drawWood -= increaseSpeed;
		}

		if(Account.GetResourceAmount(ResourceReward.ResourceType.Iron) > drawIron)
		{
			drawIron += increaseSpeed;
		}
		else
		if(Account.GetResourceAmount(ResourceReward.ResourceType.Iron) < drawIron)
		{
			drawIron -= increaseSpeed;
		}
		#endregion
	}
}
