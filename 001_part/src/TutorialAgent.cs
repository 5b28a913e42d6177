/*
 * Runs a step-by-step tutorial as one global state machine. The current TutorialState picks a
 * popup text and decides whether a modal box is drawn. Every change is saved to an XML file,
 * PlayerPrefs, the server and the account. A scene component, TutorialAgentSceneLink, hands its
 * inspector textures and skin to the static agent and calls Start once, so the layout and saved
 * state are in place. Each OnGUI then calls Draw, which shows the box only for popup states and
 * moves to the next state through its OK button. The static fields outlive scene loads, so Start
 * reads the saved file only while the state is still TUTORIAL_START.
 */
using UnityEngine;
using System.Collections.Generic;		

/// <summary>
/// TutorialAgent.
/// 
/// The Tutorial Agent informs the player what to do.
/// Helps player know where to look and what to study when making decisions.
/// Psychological effect: instead of seeing the game world through a UI, Tutorial Agent creates the illusion that the game guide is speaking to the player. This creates a more personal connection with the agent since instead of being just a UI text, it appears that the agent is speaking to the player as if she was in person.
/// Not sure what this is called in educational psychology speak, but it is an important part of comfort, security and education to have such an agent.
/// Also lends visual and content authority: speech (rich text) and graphics.
/// </summary>
public static class TutorialAgent
{
	#region private members
	
	private static Vector2 guideArrowTarget;
	private static Vector2 guideArrowEnd;
	private static Vector2 guideArrowMiddlePoint;		// control point of bezier arrow
	private static Vector2 guideArrowPosition;
	private static Vector2 guideArrowPositionNew;
	
	#endregion private members
	
	#region public members
	
	/// <summary>
	/// Saved copy of the tutorial progress. SetState copies the current state into it, Save writes
	/// it to disk, and Load or Reset replace the whole object.
	/// </summary>
	public static TutorialAgentSave save = new TutorialAgentSave();
	public static Texture2D okButtonTexture;
	public static Texture2D tutorialAgentTexture;
	public static GUISkin skin;
	
	/// <summary>
	/// Backing field for state. Its starting value of TUTORIAL_START is what makes Start load the
	/// saved file on first use. It is changed only through SetState, so the text and the saved
	/// copies stay in step with it.
	/// </summary>
	private static TutorialState privateState = TutorialState.TUTORIAL_START;

	/// <summary>
	/// Text for the current state, refreshed by SetState and Start. It is empty for states that
	/// have no popup.
	/// </summary>
	public static string tutorialText = string.Empty;
	/// <summary>
	/// Draw sets this after drawing a popup and clears it for other states. While it is false,
	/// DrawTutorialBox keeps pushing the show time forward, which is what delays each popup.
	/// </summary>
	public static bool isVisible = false;
	public static Rect backgroundRect;
	public static Rect textAreaRect;
	public static Rect okButtonRect;
	
	public static float scaleFactorX;
	public static float scaleFactorY;
	
	public static bool followingGameObject = false;
	public static GameObject gameObjectToFollow;
	
	public static bool alignBottom = false;
	public static bool justScaleTexture = false;
	public static bool do480Magic = false;
	
	public static TutorialState state{get{return privateState;}}
	
	private static GameObject[] buildings;
	private static GameObject farm, catBasket, dogHouse;
	
	/// <summary>
	/// Absolute time in TimeHandler milliseconds after which the box may appear. While the box is
	/// hidden it is held at now plus showTutorialDelay.
	/// </summary>
	private static ulong showTutorialTime = 0;
	private static ulong showTutorialDelay = 2000; // milliseconds, will show after this delay
	
	#endregion public members
	
	/// <summary>
	/// Maps (int)TutorialState to popup text. GetTutorialText builds it the first time it is
	/// needed.
	/// </summary>
	private static Dictionary<int, string> descriptionTexts;
	private static bool textInitialized = false;
	
	// gets the tutorial text for a particular TutorialState
	private static string GetTutorialText(int index)
	{
		// Builds the table on the first call. An index outside the keys InitTexts writes (0 to 57)
		// throws KeyNotFoundException, so every state's int value must have an entry.
		if(!textInitialized)
		{
			descriptionTexts = new Dictionary<int, string>();
			InitTexts();
		}
		return descriptionTexts[index];
	}
	
	/// <summary>
	/// Initializes the texts used during the tutorial. 
	/// Texts can include # @ $ for coloring, see labelyse.xml file for color explanation.
	/// </summary>
	private static void InitTexts()
	{
		// Clear lets the fill run again without duplicate-key errors. All 58 keys from 0 to 57 are
		// written, and only thirteen of them carry text. The rest are empty so that any state in
		// that range still resolves.
		descriptionTexts.Clear();
		
		// Line breaks are written by hand with \n, so new texts have to fit the 520-wide text area
		// laid out in Start.
		descriptionTexts[0] = "Chief! The evil Orcs have \nkidnapped our #4kittens#!.\n\nWe need to ready our troops and\nrebuild our destroyed village.\n\nLet's #3build a new farm#! quickly.";
		descriptionTexts[1] = string.Empty;
		descriptionTexts[2] = string.Empty;
		descriptionTexts[3] = string.Empty;
		descriptionTexts[4] = string.Empty;
		descriptionTexts[5] = string.Empty;
		descriptionTexts[6] = "Chief, all #3buildings#! take #2time#! to complete.\n\n Fortunately, we can use #2Diamonds#!\nto hurry up the construction.\n\nSelect the #3Farm#! you just started to build\n and speed it up. If we act fast we can\n still catch the evil Orcs!";
		descriptionTexts[7] = string.Empty;
		descriptionTexts[8] = string.Empty;
		descriptionTexts[9] = string.Empty;
		descriptionTexts[10] = "Now let's build some homes\nfor your #5Pets#! to live and train in.\n\nThe Cats have been meowing that they\nare eager to learn battle skills.\n\nLet's build a #3Cat Basket#! to\nhouse and train them.";
		descriptionTexts[11] = string.Empty;
		descriptionTexts[12] = string.Empty;
		descriptionTexts[13] = string.Empty;		
		descriptionTexts[14] = string.Empty;
		descriptionTexts[15] = string.Empty;
		descriptionTexts[16] = "Well done Chief!\n\nHowever, not a moment can be wasted\nwhile the Orcs are on the run.\n\nLet's spend #2Diamonds#! to hasten\nour workers.";
		descriptionTexts[17] = string.Empty;
		descriptionTexts[18] = string.Empty;
		descriptionTexts[19] = string.Empty;
		descriptionTexts[20] = "Marvellous! The #5Mage Cats#! are ready.\n\n #5Mage Cats#! are fast fighters that use\nmagic to fight the Orcs from a distance. \n\nTake a look at the map and attack\nthe Orcs' nearest encampment.";
		descriptionTexts[21] = string.Empty;
		descriptionTexts[22] = string.Empty;
		descriptionTexts[23] = string.Empty;
		descriptionTexts[24] = "It's time to battle!\n\nStart by sending #52 Mage Cats#! to\nbattlefield. It costs us #14 Stars#!.\nWe can send more on the next round.\n\nYou gain more #1Stars#! over time and\nyou can also collect the #1Stars#! that\nappear on the battlefield.";
		descriptionTexts[25] = string.Empty;
		descriptionTexts[26] = string.Empty;
		descriptionTexts[27] = string.Empty;
		descriptionTexts[28] = "Great! You drove the Orcs away\nand saved some of lost our #4kittens#!.\n\nBy saving more #4kittens#! you can\nunlock new #4levels#! and #3buildings#!.\n\nOur quest is far from over and the Cats\nneed support for future battles.\n\nLet's build a #3Dog House#!.";
		descriptionTexts[29] = string.Empty;
		descriptionTexts[30] = string.Empty;
		descriptionTexts[31] = string.Empty;
		descriptionTexts[32] = string.Empty;
		descriptionTexts[33] = string.Empty;
		descriptionTexts[34] = "You're getting the hang of it!\n\n #5Guard Dogs#! are strong fighters that\nhit the Orcs with big bone clubs.\nPerfect for the first wave of an attack.\n\nLet's speed the construction up\nwith #2diamonds#!, just like before.";
		descriptionTexts[35] = string.Empty;
		descriptionTexts[36] = string.Empty;
		descriptionTexts[37] = string.Empty;
		descriptionTexts[38] = "Sadly, some of our #5Mage Cats#!\nwere lost during the battle.\n\nBut worry not, we can use #1Gold#! to get\nthe Cats back to full strength again!\n\nSelect the #3Cat Basket#! and train\nsome more #5Mage Cats#!.";
		descriptionTexts[39] = string.Empty;
		descriptionTexts[40] = string.Empty;
		descriptionTexts[41] = string.Empty;
		descriptionTexts[42] = string.Empty;
		descriptionTexts[43] = "The new #5Mage Cats#! are on their way.\n\nReplacing lost #5Pets#! by training new ones\ncan take a #2long time#!, just like when you\nare constructing new buildings.\n\nLet's speed up the training process\nwith #2Diamonds#!.";
		descriptionTexts[44] = string.Empty;
		descriptionTexts[45] = string.Empty;
		descriptionTexts[46] = string.Empty;
		descriptionTexts[47] = "Training complete! We are now ready\nto face the Orcs in the next Battle!\n\nWe must fight to save more #4kittens#!.\n When we save more #4kittens#! we can\n#3build#! a better village. Only with the best\nvillage we can save all the little ones!\n\n  Select the map and lead the way.";
		descriptionTexts[48] = string.Empty;
		descriptionTexts[49] = string.Empty;
		descriptionTexts[50] = string.Empty;
		descriptionTexts[51] = "The last battle was a cakewalk!\nThis time we'll surprise the Orcs with\nour #5Guard Dogs#!. Use #5Mage Cats#!\nas their backup.\n\nStart by sending one #5Guard Dog#! and\none #5Mage Cat#! to the battlefield.";
		descriptionTexts[52] = string.Empty;
		descriptionTexts[53] = string.Empty;
		descriptionTexts[54] = string.Empty;
		descriptionTexts[55] = string.Empty;
		descriptionTexts[56] = "Great! You've learned everything you need:\n\nCollect #1Gold#! from #3Farms, Mills and Mines#!.\nUse #1Gold#! for new #3buildings#! and new #5Pets#!\nHelp #5Pets#! to fight Orcs and save #4kittens#!.\nSave more #4kittens#! to unlock new #3buildings#!.\n\nSave all the little ones, and teach the Orcs\nnot to mess with us ever again!";
		descriptionTexts[57] = string.Empty;
		
		// Set after filling, so GetTutorialText builds the table only once.
		textInitialized = true;
	}
	
	/// <summary>
	/// Start Tutorial Agent.
	/// </summary>
	/// <param name="isVillage"> if false, it is used in another scene and don't draw it.</param>
	public static void Start (bool isVillage) 
	{
		// Layout uses a 1024x768 reference canvas. A 600x500 box lands at (212,134), the text area
		// at (252,184) with size 520x370, and the OK button is centered horizontally with its
		// middle 20 units above the box bottom at 634.
		int w = 600;
		int h = 500;
		
		//full box
		backgroundRect = new Rect((1024 - w) / 2, (768 - h) / 2, w, h);
				
		//message
		textAreaRect = new Rect((1024 - w) / 2 + 40, (768 - h) / 2 + 50, w - 80, h - 100 - 30);
		
		// Reads okButtonTexture, so that texture has to be assigned before Start is called.
		okButtonRect = new Rect((1024 - okButtonTexture.width) / 2, (768 - h) / 2 + h - (okButtonTexture.height / 2) - 20 , okButtonTexture.width, okButtonTexture.height);
		
        // Only the initial in-memory state causes a disk load. On later scene loads the static
        // state is kept as it is.
        if (state == TutorialState.TUTORIAL_START)
        {
            Load();
        }
		
		// Refreshes the text for whatever state is now current. After Load it matches what
		// SetState already set.
		tutorialText = GetTutorialText((int)state);
	}
	
	public static void Save()
	{
		if(save != null)
		{
			// Same path that Load reads from.
			string filename = Application.persistentDataPath+"/tutorialSave.xml";
			SaveHandler.WriteToFile<TutorialAgentSave>(save, filename);
		}
	}
	
	/// <summary>
	/// Resets the tutorial.
	/// </summary>
	public static void Reset()
	{
		// Replaces the save, then SetState pushes TUTORIAL_START through every save path. The
		// PlayerPrefs TutorialPoint is never lowered, so progress steps already logged are not
		// logged again.
		save = new TutorialAgentSave();
		save.state = TutorialState.TUTORIAL_START;
		SetState(save.state);
		save.lastState = state;
		TutorialAgent.Save();
	}
	
	/// <summary>
	/// Loads a tutorial save.
	/// </summary>
    public static void Load()
    {
        string filename = Application.persistentDataPath + "/tutorialSave.xml";

        // Without a file, a default save at TUTORIAL_START is used.
        if (SaveHandler.FileExists(filename))
        {
            save = SaveHandler.ReadFromFile<TutorialAgentSave>(filename);
        }
        else
        {
            save = new TutorialAgentSave();
            save.state = TutorialState.TUTORIAL_START;
            save.lastState = save.state;
        }

        // Goes through SetState instead of assigning privateState directly. Loading therefore also
        // refreshes the text, runs that state's entry actions such as the camera focus, and sends
        // the point to the server and the account again.
        SetState(save.state);
    }
	
	public static void FocusCameraOnCatBasket()
	{
		// Expects the main camera to carry a NewCombatCamera component.
		NewCombatCamera nvc = Camera.main.GetComponent<NewCombatCamera>();

		// Takes the first VillageBuilding-tagged object whose HouseScript is a Unit building with
		// ID 1, the same pair TutorialArrow uses for the cat-basket steps. If none exists, the
		// camera target is left unchanged.
		foreach(GameObject building in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			HouseScript house = building.GetComponent<HouseScript>();
			if(house != null && house.type == BuildingType.Unit && house.buildingID == 1)
			{
				nvc.desiredTarget = house.worldCenterPos;
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets the tutorial state.
	/// </summary>
	/// <param name="stateToSet">The state to set.</param>
    public static void SetState(TutorialState stateToSet)
    {
        // Highest state ever reached on this device, read before anything changes. It is 0 when
        // never set.
        int tutorialPoint = PlayerPrefs.GetInt("TutorialPoint", 0);
		
		privateState = stateToSet;
		tutorialText = GetTutorialText((int)state);
		
		// Entry actions: focus the camera when training begins, and make the launch call when the
		// tutorial finishes. They run every time the state is set, including from Load.
		if(state == TutorialState.SELECT_CATBASKET_FOR_TRAINING)
		{
			FocusCameraOnCatBasket();
		}
		if(state == TutorialState.TUTORIAL_FINISHED)
		{
			TrialPay.launch();
		}
		
		save.state = state;
		save.lastState = state;
		
        // Builds a sortable label: the int value padded to two digits, an underscore, then the
        // enum name. For example, value 6 gives "06_" followed by its name.
        string tutState = (((int)state < 10 ? "0" + (int)state : string.Empty + (int)state) + "_" + state);
        Debug.Log("tutState = " + tutState);

        // The progress log and the stored point only move forward. With TutorialPoint at 20,
        // setting a state worth 16 logs nothing, while a state worth 24 logs "24_..." and stores
        // 24.
        if (tutorialPoint < (int)state)
        {
            FlurryAgent.Instance.logTutorialProgress(tutState);
            PlayerPrefs.SetInt("TutorialPoint", (int)state);
        }
        // Server, account and local file are updated on every call, whether or not the state
        // advanced.
        ServerCall.SetTutorialPoint((int)state);
        Account.SaveAll();
        Save();
    }
	
	/// <summary>
	/// Draws the tutorial box.
	/// </summary>
	public static void DrawTutorialBox()
	{
		// While the box is hidden, the show time is set to now plus 2000 ms on each call. Draw
		// sets isVisible only after this call, so the countdown starts on the first frame a popup
		// state is drawn. Example: a first frame at 10000 ms gives 12000, and the box appears once
		// the clock passes 12000.
		if(!isVisible)
		{
			showTutorialTime = TimeHandler.CurrentMilliseconds + showTutorialDelay;
		}
		
		// Also held back while a server alert is showing.
		if(showTutorialTime < TimeHandler.CurrentMilliseconds && !ServerCall.showAlert)
		{
	
			GUI.skin = skin;
			// The rects built in Start are in 1024x768 units and depend on this matrix.
			GUI.matrix = GUIScaleHelper.GetTopMatrix();	
			
			// draw background of tutorial box
			GUI.Box(backgroundRect, string.Empty);
				
			// draw tutorial box
			GUI.DrawTexture(new Rect(	backgroundRect.x, 
										backgroundRect.y + backgroundRect.height - tutorialAgentTexture.height, 
										tutorialAgentTexture.width, 
										tutorialAgentTexture.height),
							tutorialAgentTexture); 
			
			// The agent texture drawn just before this is anchored to the bottom-left of the box:
			// its y is the box bottom minus the texture height. The text is then drawn over the
			// box with a shadow in the TutorialText style.
			UtilityUI.DropShadowLabelColored(textAreaRect, tutorialText, Color.black, "TutorialText");
			
			// The text of the field is tutorialText
			if (GUI.Button(okButtonRect, okButtonTexture, GUIStyle.none))
			{
                // Posts a named UI event before changing state.
                Fabric.EventManager.Instance.PostEvent("UiOkButton", null);
				// Each state that Draw shows the box for has exactly one successor here.
				// Continuing from CONTINUE_YOUR_LIFE_POPUP sets TUTORIAL_FINISHED, after which the
				// scene link stops drawing.
				switch (state)
				{
					case TutorialState.TUTORIAL_START:                   SetState(TutorialState.SELECT_MARKET_FOR_FARM); break;
					case TutorialState.FARM_SPEEDUP_POPUP:             SetState(TutorialState.SELECT_FARM_FOR_SPEEDUP); break;
					case TutorialState.BUILD_CATBASKET_POPUP:          SetState(TutorialState.SELECT_MARKET_FOR_CATBASKET); break;
					case TutorialState.CATBASKET_SPEEDUP_POPUP:        SetState(TutorialState.SELECT_CATBASKET_FOR_SPEEDUP); break;
					case TutorialState.START_COMBAT_POPUP:             SetState(TutorialState.SELECT_MAP); break;
					case TutorialState.COMBAT_TIP_POPUP:               SetState(TutorialState.BUY_CATS_FOR_FIRST); break;
					case TutorialState.BUILD_DOGHOUSE_POPUP:           SetState(TutorialState.SELECT_MARKET_FOR_DOGHOUSE); break;
					case TutorialState.DOGHOUSE_SPEEDUP_POPUP:         SetState(TutorialState.SELECT_DOGHOUSE_FOR_SPEEDUP); break;
					case TutorialState.TRAIN_MORE_CATS_POPUP:          SetState(TutorialState.SELECT_CATBASKET_FOR_TRAINING); break;
					case TutorialState.SPEEDUP_TRAINING_POPUP:         SetState(TutorialState.SELECT_CATBASKET_FOR_TRAIN_SPEEDUP); break;
					case TutorialState.TRAIN_COMPLETE_POPUP:           SetState(TutorialState.SELECT_MAP_FOR_SECONDS_COMBAT); break;
					case TutorialState.COMBAT_TIP_POPUP_FOR_SECOND:    SetState(TutorialState.BUY_HOUNDS_FOR_SECOND); break;
					case TutorialState.CONTINUE_YOUR_LIFE_POPUP:       SetState(TutorialState.TUTORIAL_FINISHED); break;
				}
			}
			// Drawn after the button so the caption sits on top of its texture.
			UtilityUI.DropShadowLabel(okButtonRect, "CONTINUE", Color.black, "BuyMenuContentHeader");
		
			// this should help with adobe air rendering bug		
			GUI.matrix = Matrix4x4.identity;
			GUI.skin = null;
		}
	}
	
	/// <summary>
	/// Draws the tutorial box if visibility and state are correct. 
	/// </summary>
	public static void Draw()
	{
		// A higher depth puts this GUI behind OnGUI calls with lower depth. It is set back to 0 at
		// the end.
		GUI.depth = 150;
		// Popup states draw the box and mark it visible. Every other state clears isVisible, which
		// restarts the show delay for the next popup.
		switch (state)
		{
		// ok button pressed here:
		case TutorialState.TUTORIAL_START:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.FARM_SPEEDUP_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.BUILD_CATBASKET_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.CATBASKET_SPEEDUP_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.START_COMBAT_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.COMBAT_TIP_POPUP:
			// Combat tips wait for the NewCombat scene. In any other scene nothing is drawn and
			// isVisible keeps its previous value.
			if(GlobalUIManager.loadedLevelName == "NewCombat")
			{
				DrawTutorialBox();
				isVisible = true;
			}
			break;
		case TutorialState.BUILD_DOGHOUSE_POPUP:
			// The dog house popup is drawn only in the village scene.
			if(GlobalUIManager.loadedLevelName == "NewVillage")
			{
				DrawTutorialBox();
				isVisible = true;
			}
			break;
		case TutorialState.DOGHOUSE_SPEEDUP_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.TRAIN_MORE_CATS_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.SPEEDUP_TRAINING_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.TRAIN_COMPLETE_POPUP:
			DrawTutorialBox();
			isVisible = true;
			break;
		case TutorialState.COMBAT_TIP_POPUP_FOR_SECOND:
			if(GlobalUIManager.loadedLevelName == "NewCombat")
			{
				DrawTutorialBox();
				isVisible = true;
			}
			break;
		case TutorialState.CONTINUE_YOUR_LIFE_POPUP:
			// The final popup needs both the village scene and the saved
			// tutorialFinishedQuestFinished flag.
			if(GlobalUIManager.loadedLevelName == "NewVillage" && save.tutorialFinishedQuestFinished)
			{
				DrawTutorialBox();
				isVisible = true;
			}
			break;
		case TutorialState.TUTORIAL_FINISHED:
			isVisible = false;
			break;
		default:
			isVisible = false;
			break;
		}
		GUI.depth = 0;
	}
}

/// <summary>
/// Written to tutorialSave.xml by Save and read back by Load.
/// </summary>
[System.Serializable]
public class TutorialAgentSave
{
	public int binaryVersion = 1;
    public TutorialState state;
    public TutorialState lastState;
	/// <summary>
	/// Draw shows CONTINUE_YOUR_LIFE_POPUP only while this is true.
	/// </summary>
	public bool tutorialFinishedQuestFinished;
}

/// <summary>
/// Scene component that passes inspector assets to the static TutorialAgent and drives its drawing
/// on each GUI pass.
/// </summary>
public class TutorialAgentSceneLink : MonoBehaviour
{
	public Texture2D guideArrowTexture;
	public Texture2D okButtonTexture;
	public Texture2D tutorialAgentTexture;
	public GUISkin skin;

	public TutorialArrow tutorialArrow;	// dont change to struct, since guiskin reference needs to be kept
	public TutorialState tutorialState;	// don't remove needed for debugging class properties in inspector
	
	/// <summary>
	/// Runs on every scene load. Each run builds a new arrow, assigns the shared textures again,
	/// and lets TutorialAgent.Start recompute the layout.
	/// </summary>
	void Start()
	{
		tutorialArrow = new TutorialArrow(guideArrowTexture);
		
		TutorialAgent.okButtonTexture = okButtonTexture;
		TutorialAgent.tutorialAgentTexture = tutorialAgentTexture;
		TutorialAgent.skin = skin;
		
		bool isVillage = false;
		
		if(GlobalUIManager.loadedLevelName == "NewVillage")
		{
			isVillage = true;
		}
		
		TutorialAgent.Start(isVillage);
	}
	
	void Update()
	{
		// Copies the static state every frame. OnGUI tests this copy, so a state set during a GUI
		// pass reaches that check only after the next Update.
		tutorialState = TutorialAgent.state;
	}
	
	void OnGUI()
	{
		// Once the tutorial is finished, neither the box nor the arrow is drawn.
		if(tutorialState != TutorialState.TUTORIAL_FINISHED)
		{
			TutorialAgent.Draw();
			tutorialArrow.Draw();
		}
		else
		{
			TutorialAgent.isVisible = false;
		}
	}
}
