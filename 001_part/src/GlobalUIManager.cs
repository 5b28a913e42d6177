/*
 * Keeps static references to the scene's UI components and draws them each GUI pass in a fixed
 * order, with a 7-second warning box on top of the other windows. SetReferences fills the
 * references by scene tag, and DrawUI then calls each component's own DrawUI, skipping any that
 * are null. The flags and someWindowIsOn record which windows are open. UpdateCamera and
 * AreWindowsClosed use two 300 ms countdowns so the camera is turned back on only after every
 * window has stayed closed for a short time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalUIManager
{

	public static BuildingMenuScript buildingMenuScript;
	public static BuyPremiumScript buyPremiumScript;
	public static BuildingInformationWindow buildingInformationWindow;
	public static VillageAssetLinker villageAssetLinker;
	public static CurrencyConverter currencyConverter;
	public static MicroVillageUI microVillageUI;
	public static AreYouSureScript areYouSureScript;
	public static NewCombatCamera camera;
	public static ActionBarScript actionBarScript;
	public static PlayerStatsBar playerStatsBar;
	public static BuildingBuyMenu buildingBuyMenu;
	public static TutorialAgentSceneLink tutorialAgentSceneLink;
	public static LevelUpScreen levelUpScreen;
	public static FinishNow finishNow;
	public static BuyCoinsScript buyCoins;
	public static LoadingScreenScript loadingScreen;
	public static QuestSystem questSystem;
	public static GlobalArmyWindow globalArmyWindow;

	public static bool currencyConverterOn;
	public static bool buyPremiumOn;
	public static bool cycleSelectorOn;
	public static bool infoWindowOn;
	public static bool unitTrainSelectorOn;
	public static bool buildingMenuOn;
	public static bool inConstruction;

	private static string warning = string.Empty;
	private static TimeSpan windowCloseTimer = new TimeSpan(0, 0, 0, 0, 300);
	private static TimeSpan cameraActiveCountDown = new TimeSpan(0, 0, 0, 0, 300);

	private static bool initialLoad = true;
	/// <summary>
	/// Set by LoadLevel just before the load call, so it holds the requested level name even while
	/// that level is still loading.
	/// </summary>
	public static string loadedLevelName = "InitialLoad";
	private static TimeSpan warningTimer;


	/// <summary>
	/// Set true by ShowWarning, a visible army window or a visible quest list, and cleared on the
	/// first DrawUI and when the warning ends. While it is true, AreWindowsClosed returns false.
	/// </summary>
	public static bool someWindowIsOn = false;
	
	public static void LoadLevel(string levelName)
	{
		Debug.Log("Loading level " + levelName);
		loadedLevelName = levelName;
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Looks up each reference only while it is null, so calling again after a level load refills
	/// only the ones that were lost. Each tagged object must exist in the scene, or GetComponent is
	/// called on a null result. buildingMenuScript, buildingInformationWindow and
	/// tutorialAgentSceneLink are not looked up here.
	/// </summary>
	public static void SetReferences() 
	{
		if (buyPremiumScript == null)
		{
			buyPremiumScript = GameObject.FindGameObjectWithTag("BuyPremium").GetComponent<BuyPremiumScript>();
		}

		if (villageAssetLinker == null)
		{
			villageAssetLinker = GameObject.FindGameObjectWithTag("VillageAssetLinker").GetComponent<VillageAssetLinker>();
		}
		
		if (currencyConverter == null)
		{
			currencyConverter = GameObject.FindGameObjectWithTag("CurrencyConverter").GetComponent<CurrencyConverter>();
		}
		
		if (microVillageUI == null)
		{
			microVillageUI = GameObject.FindGameObjectWithTag("MicroVillageUI").GetComponent<MicroVillageUI>();
		}
		
		if (areYouSureScript == null)
		{
			areYouSureScript = GameObject.FindGameObjectWithTag("AreYouSureScript").GetComponent<AreYouSureScript>();
		}
		
		if (camera == null)
		{
			camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<NewCombatCamera>();
		}
		
		if (actionBarScript == null)
		{
			actionBarScript = GameObject.FindGameObjectWithTag("ActionBarScript").GetComponent<ActionBarScript>();
		}
		
		if (playerStatsBar == null)
		{
			playerStatsBar = GameObject.FindGameObjectWithTag("PlayerStatsBar").GetComponent<PlayerStatsBar>();
		}
		if (buildingBuyMenu == null)
		{
			buildingBuyMenu = GameObject.FindGameObjectWithTag("BuildingBuyMenu").GetComponent<BuildingBuyMenu>();
		}
		if (levelUpScreen == null)
		{
			levelUpScreen = GameObject.FindGameObjectWithTag("LevelUpScreen").GetComponent<LevelUpScreen>();
		}
		if (finishNow == null)
		{
			finishNow = GameObject.FindGameObjectWithTag("FinishNow").GetComponent<FinishNow>();
		}
		
		if (buyCoins == null)
		{
			buyCoins = GameObject.FindGameObjectWithTag("BuyCoins").GetComponent<BuyCoinsScript>();
		}
		if (loadingScreen == null)
		{
			loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreenScript>();
		}
		if (questSystem == null)
		{
			questSystem = GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>();
		}
		
		if (globalArmyWindow == null)
		{
			globalArmyWindow = GameObject.FindGameObjectWithTag("GlobalArmyWindow").GetComponent<GlobalArmyWindow>();
		}
	}
	public static void DrawUI()
	{
		// On the first call only, clears someWindowIsOn so the game starts with no window counted
		// as open.
		if (initialLoad)
		{
			someWindowIsOn = false;
			initialLoad = false;
		}

		GUI.depth = 0;
		//Draw all UI elements needed

		if (microVillageUI != null)
		{
			if (microVillageUI.houses != null)
			{
				foreach (GameObject house in microVillageUI.houses)
				{
					if (house != null)
					{
						house.GetComponent<HouseScript>().DrawUI();
					}
				}
			}
		}

		// House UI is drawn at depth 0 and everything after this at 99. Depth is set back to 0 at
		// the end.
		GUI.depth = 99;

		if (buyCoins != null)
		{
			buyCoins.DrawUI();
		}


		if (buyPremiumScript != null)
		{
			buyPremiumScript.DrawUI();
		}

		if (actionBarScript != null)
		{
			actionBarScript.DrawUI();
		}

		if (playerStatsBar != null)
		{
			// The stats bar is hidden while the quest list is showing.
			if (questSystem == null || !questSystem.questListVisible)
			{
				playerStatsBar.DrawUI();
			}
		}

		if (finishNow != null)
		{
			finishNow.DrawUI();
		}

		if (currencyConverter != null)
		{
			currencyConverter.DrawUI();
		}
		if (globalArmyWindow != null)
		{
			if (globalArmyWindow.visible)
			{
				someWindowIsOn = true;
			}
			globalArmyWindow.DrawUI();
		}
		
		if (levelUpScreen != null)
		{
			levelUpScreen.DrawUI();
		}
		
		if (areYouSureScript != null)
		{
			areYouSureScript.DrawUI();
		}

		// Drawn after the other windows and before the loading screen, so the warning sits above
		// everything except the loading screen.
		if (warning != string.Empty)
		{
			DrawWarning();
		}

		if (loadingScreen != null)
		{
			loadingScreen.DrawUI();
		}

		if (microVillageUI != null)
		{
			UpdateCamera();

			// In edit mode the action bar is hidden whenever it is on display.
			if (microVillageUI.editMode)
			{
				if (actionBarScript.display)
				{
					actionBarScript.hideBar = true;
				}
			}
		}
		
		if (globalArmyWindow != null)
		{
			// Counts an open quest list as an open window, but only when the army window reference
			// is set.
			if (globalArmyWindow.visible || questSystem != null)
			{
				if (questSystem != null && questSystem.questListVisible)
				{
					someWindowIsOn = true;
				}
			}
		}
		GUI.depth = 0;
	}

	public static bool AreWindowsClosed()
	{
		
		// Returns true only after every listed window has stayed closed for 300 ms of frame time.
		// If any window is open, both countdowns go back to 300 ms, which also delays
		// UpdateCamera.
		if (levelUpScreen != null && !levelUpScreen.display &&
			finishNow != null && !finishNow.display && 
			areYouSureScript != null && !areYouSureScript.display &&
			!someWindowIsOn &&
			!currencyConverterOn && 
			!buyPremiumOn &&
			!cycleSelectorOn &&
			!infoWindowOn && 
			!unitTrainSelectorOn &&
			!buildingMenuOn)
		{

			if (windowCloseTimer.Milliseconds <= 0)
			{
				return true;
				
			}
			else
			{
				// Frame time is cut down to whole milliseconds. For example, a 0.0167 s frame
				// takes 16 ms off, so the 300 ms timer runs out after about 19 such frames.
				TimeSpan decrement = new TimeSpan(0, 0, 0, 0, (int)(Time.deltaTime * 1000)); 
			windowCloseTimer -= decrement; 
			return false;
			}
		}
		else
		{
			windowCloseTimer = new TimeSpan(0, 0, 0, 0, 300);
			cameraActiveCountDown = new TimeSpan(0, 0, 0, 0, 300);
			return false;
		}
	}

	public static void ShowWarning(string warningText)
	{
		warning = warningText;
		// Each new warning replaces the old text and restarts the 7-second timer.
		warningTimer = new TimeSpan(0, 0, 7);
		someWindowIsOn = true;
	}

	public static void LockAllButTheseInShop(List<DontMindMe> listOfPressableButtons)
	{
		buildingMenuScript.LockAllButThese(listOfPressableButtons);
	}

	private static void DrawWarning()
	{
		if (warningTimer.TotalSeconds > 0)
		{
			// A 400 by 60 button centred on the screen. Clicking it sets the timer to zero, so the
			// else branch clears the warning on the next pass.
			if( GUI.Button( new Rect( Screen.width*0.5f - 200, Screen.height*0.5f - 10, 400, 60 ), "" + warning ) )
			{
				warningTimer = new TimeSpan(0, 0, 0);;
				someWindowIsOn = false;
			}

			TimeSpan decrement = new TimeSpan(0, 0, 0, 0, (int)(Time.deltaTime * 1000)); 
			warningTimer -= decrement; 
		}
		else
		{
			someWindowIsOn = false;
			warning = string.Empty;
			Debug.Log("OOOOOOOOOOOOOOOOOOOOOOOOOOJOOOOOOOOOOOOOOO");
		}


	}

	private static void UpdateCamera()
	{
		// Two waits run one after the other: first this countdown, then the one inside
		// AreWindowsClosed. The camera is turned on only after both have finished and no building
		// is being moved. Nothing here turns the camera off.
		if (cameraActiveCountDown.TotalMilliseconds <= 0)
		{
			if(AreWindowsClosed())
			{
				if (!microVillageUI.movingBuilding)
				{
					cameraActiveCountDown = new TimeSpan(0, 0, 0, 0, 0);
					camera.cameraActive = true;
				}
			}
		}
		else
		{
			TimeSpan decrement = new TimeSpan(0, 0, 0, 0, (int)(Time.deltaTime * 1000)); 
			cameraActiveCountDown -= decrement; 
		}
	}
	
	public enum UIState
	{
		DisplayBuildingInfo,
		DisplayBuildingMenu

	};

	
	
	

}
