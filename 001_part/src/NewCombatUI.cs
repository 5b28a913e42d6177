/*
 * Runs the in-battle interface for one combat scene. It draws the pet purchase bar, the wave and
 * round meters, the clickable stars, the give-up prompt, the win or loss screen and the connection
 * alert. Update only positions the bar and polls the give-up answer; all drawing and most input
 * happen in OnGUI, so they follow Unity's immediate-mode GUI order. Bought pets are tracked in
 * three places: unitsAvailable for remaining stock, launchUnits for pets placed since the last Go
 * press, and containUnits for every pet bought this battle. At the end, containUnits drives the
 * refund, then rewards, then the return to the village.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewCombatUI : MonoBehaviour
{

    public Vector2 deleteMe;
    private GameObject ownBase;
    private Camera mainCamera;
    /// <summary>
    /// Top-left corner of the purchase bar in the 1024x768 reference space. Update recomputes it
    /// each frame from width and height, which PetBuyBar sets.
    /// </summary>
    private Vector3 buyMenuLocation;
    private UnitPrefabContainer prefabContainer;
    private CombatFramework framework;
    /// <summary>
    /// Counts pets placed since the last Go press. It sets each new pet's spawn slot, and the Go
    /// press resets it to zero.
    /// </summary>
    public int unitsLaunched = 0;
    private Plane raycastPlane;
    public Texture2D starTexture;
    public float offsetY;
    /// <summary>
    /// Size of the purchase bar, copied from bannerTexture in PetBuyBar. It is zero until the bar
    /// has been drawn once, so earlier arrow positions ignore the bar size.
    /// </summary>
    private float width;
    private float height;
    public GUISkin guiSkin;
    public Texture2D forfeitTexture;
    public Texture2D waveMeterTexture;
    public Texture2D bannerTexture;
    public Texture2D startTexture;
    public Texture2D startBWTexture;
    public Texture2D bearTexture;
    public Texture2D catTexture;
    public Texture2D dogTexture;
    public Texture2D turtleTexture;
    public Texture2D bearBWTexture;
    public Texture2D catBWTexture;
    public Texture2D dogBWTexture;
    public Texture2D turtleBWTexture;
    public Texture2D connectionAccept;
    public Texture2D backgroundOpaqueTexture;
    public Texture2D noConnectionOrc;
    public Texture2D youWinOnly;
    public Texture2D puppySlot;
    public Texture2D puppyIcon;
    public Vector2 forfeitPosition;
    public Rect deploymentRectangle;
    public Vector2 scaleVector;
    public int winScreenWidth;
    public int winScreenHeight;
    public int winLabelWidth;
    public int winLabelHeight;
    public int reminderScreenWidth;
    public int reminderScreenHeight;
    public int reminderButtonWidth;
    public int reminderButtonHeight;
    public int reminderOkLeft;
    public int reminderOkTop;
    public int reminderCancelLeft;
    public int reminderCancelTop;
    public int combatID;
    public int menuPadding = 2;
    public int menuButtonSize = 101;
    public int yYouWinOffset = 42;
    public float starRadius;
    /// <summary>
    /// Only compared against zero at Go time. When it is positive and energy still covers the
    /// cheapest pet, Go raises energyLeftSuggestion instead of starting the round.
    /// </summary>
    private int showReminderCount;
    /// <summary>
    /// Incremented on each successful Go press, so it counts rounds started. WinInText measures the
    /// reward thresholds against it.
    /// </summary>
    private int roundNumber = 0;
    private int winnedFrames = 1;
    /// <summary>
    /// One entry for every pet bought this battle, holding its purchase info and its spawned
    /// object. ReturnPetPrices later sorts these into alive and dead by whether the object still
    /// exists.
    /// </summary>
    private List<UnitContainer> containUnits = new List<UnitContainer>();
    /// <summary>
    /// Filled once by AddCombatRewards. The same list is then shown by DrawRewards and paid out by
    /// DealRewards.
    /// </summary>
    private List<RewardObject> combatRewards = new List<RewardObject>();
    public List<UnitInformation> killedEnemies = new List<UnitInformation>();
    public ProgressBar deploymentBar;
    private bool resultsDraw = false;
    private bool energyLeftSuggestion = false;
    private bool rewardsGiven = false;
    private bool woundedReturned = false;
    private Vector2 resolution;
    private bool endAudioPlayed = false;
    /// <summary>
    /// Slot index for GetNextRectangleForRewards. Each call moves the next reward one 90-pixel step
    /// to the right.
    /// </summary>
    private int rewardRectCount = 0;
    public LoadingScreenScript loadingScreen;
    /// <summary>
    /// Set to 1 once BACK TO VILLAGE is pressed. This stops DrawEndScreen from redrawing the end
    /// screen or pressing the button again while the village loads.
    /// </summary>
    private int getBackToVillageCounter = 0;
    /// <summary>
    /// Cooldown in milliseconds between undo taps in CheckResetUnit. It counts down with frame time
    /// and is reset to unitResetTimeSkip after each undo.
    /// </summary>
    private int unitResetTimerMillis = 100;
    private int unitResetTimeSkip = 100;
    private int tapRadius = 30;
    public Texture coin;
    public Texture premium;
    public Texture2D buyButton;
    public Texture2D titleDock;
    /// <summary>
    /// Refund total from ReturnPetPrices, already multiplied by the level's return rate.
    /// AddCombatRewards then folds it into the coin reward.
    /// </summary>
    private int moneyToReturn;
    /// <summary>
    /// Live stock of each pet type for this battle. Buying decrements an entry and an undo tap
    /// increments it again.
    /// </summary>
    private List<UnitInformation> unitsAvailable;
    /// <summary>
    /// Snapshot copy of unitsAvailable, taken in Start and after every Go press. New
    /// UnitInformation objects are built field by field, so later changes to stock do not alter the
    /// snapshot.
    /// </summary>
    private List<UnitInformation> resetUnits;

    /// <summary>
    /// Pets placed since the last Go press, in the order they were bought. CheckResetUnit undoes
    /// only the last one, and Go deducts each of them from the player's army.
    /// </summary>
    private List<GameObject> launchUnits;
    private Vector2 pressedMousePosition;
    private bool puppyStateSet;

    /// <summary>
    /// Tallies enemy kills by unit ID for the quest events sent from the end screen. Calling it
    /// twice with ID 4 gives one entry created as UnitInformation(4, 0, 1) whose unitAmount then
    /// goes up by one. The loop does not stop at the first match, so if duplicates existed the last
    /// matching entry would be the one incremented. A null list is rebuilt rather than failing.
    /// </summary>
    public void AddKilledEnemy(int unitID)
    {
        //finds the list containing the ID. if none then creates one and add to list
        UnitInformation entry = null;
        if (killedEnemies != null)
        {
            foreach (UnitInformation information in killedEnemies)
            {
                if (information.unitID == unitID)
                {
                    entry = information;
                }
            }
            if (entry != null)
            {
                entry.unitAmount++;
            }
            else
            {
                killedEnemies.Add(new UnitInformation(unitID, 0, 1));
            }
        }
        else
        {
            killedEnemies = new List<UnitInformation>();
            killedEnemies.Add(new UnitInformation(unitID, 0, 1));
        }
    }

    void Awake()
    {
        FlurryAgent.Instance.onStartSession(MicroVillageUI.flurryApiKey);
        resolution = new Vector2(1024f, 768f);
        // One uniform scale taken from screen width alone. A 2048-pixel-wide screen gives 2 on
        // both axes, which maps the 1024x768 layout onto the real screen.
        scaleVector = Vector2.one * (Screen.width / resolution.x);
        loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreenScript>();
        showReminderCount = 0;

        raycastPlane = new Plane(Vector3.up, Vector3.zero);
    }

    void OnApplicationPause()
    {
        Debug.Log("OnApplicationPause");
        ServerCall.SyncServerNow();
    }

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        ServerCall.SyncServerNow();
    }

    void Start()
    {
        GlobalUIManager.areYouSureScript = GameObject.FindGameObjectWithTag("AreYouSureScript").GetComponent<AreYouSureScript>();
        FlurryAgent.Instance.resetTimer();

        // Stored battle counter, raised by one per combat scene. The end screen reads it back as
        // the ID for the logged battle outcome.
        PlayerPrefs.SetInt("LastBattleID", PlayerPrefs.GetInt("LastBattleID", 0) + 1);

        GameObject[] bases = GameObject.FindGameObjectsWithTag("CombatBase");
        // Keeps the last base whose BaseScript is not flagged as an enemy base. New pets spawn
        // relative to this base's position.
        for (int i = 0; i < bases.Length; i++)
        {
            if (!bases[i].GetComponent<BaseScript>().enemyBase)
            {
                ownBase = bases[i];
            }
        }
        mainCamera = Camera.mainCamera;
        prefabContainer = GameObject.FindGameObjectWithTag("UnitPrefabContainer").GetComponent<UnitPrefabContainer>();
        framework = GameObject.FindGameObjectWithTag("Framework").GetComponent<CombatFramework>();
        framework.displayBuyMenu = true;
        CombatManager.paused = false;
        deploymentBar = new ProgressBar();
        deploymentBar.area = deploymentRectangle;
        // The deployment bar measures framework.waveTimer against framework.waveTime.
        // DrawRoundProgressBar refreshes the current value every GUI call.
        deploymentBar.maxValue = framework.waveTime;
        deploymentBar.currentValue = framework.waveTimer;
        deploymentBar.display = true;
        deploymentBar.drawBackground = false;
        deploymentBar.SetFillColor(new Color(234f / 255.0f, 158f / 255.0f, 26f / 255.0f, 1f));

        //start fight for server
        var response = ServerCall.StartCombat(CombatConfigurations.CurrentLevel);
        // The combat ID is only stored when the server call succeeds. Otherwise combatID keeps
        // whatever value it already had.
        if (response.errorCode == ErrorCode.SUCCESS) {
            combatID = response.combatid;
        }

        //prepare units for buyMenu
        unitsAvailable = PlayerArmyInformation.GetUnitGroupsForCombatWindow();

        resetUnits = new List<UnitInformation>();
        launchUnits = new List<GameObject>();

        // Builds the undo snapshot from the starting stock. The Go press rebuilds it the same way.
        foreach (UnitInformation info in unitsAvailable)
        {
            UnitInformation copy = new UnitInformation();
            copy.unitAmount = info.unitAmount;
            copy.unitID = info.unitID;
            copy.buildingID = info.buildingID;
            resetUnits.Add(copy);
        }
        raycastPlane = new Plane(Vector3.up, Vector3.zero);
        mainCamera = Camera.mainCamera;
    }

    void Update()
    {
        deploymentBar.area = deploymentRectangle;
        // Centres the bar horizontally and sets it 16 pixels above the bottom, in reference units.
        // For a bar 800 wide and 149 high this gives x = 512 - 400 = 112 and y = 768 - 165 = 603.
        buyMenuLocation.x = resolution.x / 2 - width / 2;
        buyMenuLocation.y = resolution.y - (height + 16);

        // State 2 marks the give-up question. A "yes" ends the battle as a loss, and only outside
        // the tutorial, once; BACK TO VILLAGE logs the outcome.
        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED && GlobalUIManager.areYouSureScript.state == 2 && !framework.gameEnded) {
            if (GlobalUIManager.areYouSureScript.yesAnswered) {
                framework.paused = true;
                framework.gameEnded = true;
                framework.playerWon = false;
                FlurryAgent.Instance.onEndSession();
            }
        }

        // android back button support
        if (Input.GetKeyDown(KeyCode.Escape) && TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
        {
            Debug.Log("Back " + GlobalUIManager.areYouSureScript);
            GlobalUIManager.areYouSureScript.Activate("Do you really want to give up?", 2, false);
        }

        // Runs a server sync and a full account save on every frame, after the input handling
        // above.
        ServerCall.SyncServer();
        Account.SaveAll();
    }

    /// <summary>
    /// Screen position just above pet slot index, used to place a pointer over the bar. With
    /// padding 2 and button size 101, index 2 gives startPoint 2 + 2 * 103 = 208. That yields x =
    /// buyMenuLocation.x + 258.5 and y = buyMenuLocation.y + 2, and the bottom GUI matrix then maps
    /// the point to the screen.
    /// </summary>
    public Vector2 GetArrowPositionOnBar(int index)
    {
        Vector2 found = Vector2.zero;
        float startPoint = menuPadding + (index) * (menuButtonSize + menuPadding);
        found.x += buyMenuLocation.x;
        found.y += buyMenuLocation.y;
        found.x += startPoint + menuButtonSize * 0.5f;
        found.y += menuPadding;
        found = GUIScaleHelper.GetBottomMatrix().MultiplyPoint(found);
        return found;
    }

    /// <summary>
    /// Same calculation as GetArrowPositionOnBar, but for the Go button. Its left edge uses width -
    /// 101 - 2 - 4, the same offset PetBuyBar uses to draw Go.
    /// </summary>
    public Vector2 GetArrowPositionGo()
    {
        Vector2 found = Vector2.zero;
        float startPoint = width - menuButtonSize - menuPadding - 4;
        found.x += buyMenuLocation.x;
        found.y += buyMenuLocation.y;
        found.x += startPoint + menuButtonSize * 0.5f;
        found.y += menuPadding;
        found = GUIScaleHelper.GetBottomMatrix().MultiplyPoint(found);
        return found;
    }

    private void ForfeitButton()
    {
        // Drawn with GUIStyle.none, so only the texture shows and its pixel size sets the
        // clickable area.
        if (GUI.Button(new Rect(forfeitPosition.x, forfeitPosition.y, forfeitTexture.width, forfeitTexture.height), forfeitTexture, GUIStyle.none)) {

            // cannot let player give up during tutorial <-- otherwise the server will block the player from proceeding and we don't want that
            if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
                // Pauses both the framework and CombatManager before asking the question. Update
                // reads the yes answer through state 2 and ends the battle as a loss.
                framework.paused = true;
                CombatManager.paused = true;
                GlobalUIManager.areYouSureScript.Activate("Do you really want to give up?", 2, false);
                GlobalUIManager.areYouSureScript.combatFrameWork = framework;
                CombatManager.paused = true;
            }
        }
    }

    /// <summary>
    /// Chooses the hint below the round meter from roundNumber and the level's two wave thresholds.
    /// With fullRewardAtWave 5, round 3 gives "2 rounds left to save all 3 kittens!" and round 4
    /// gives the "Only this round" text. Once roundNumber reaches the full threshold, the same test
    /// is run against normalRewardAtWave. When both thresholds are passed, the text falls back to
    /// the one-kitten message.
    /// </summary>
    private string WinInText()
    {
        if (roundNumber < CombatConfigurations.CurrentCombatInfo.fullRewardAtWave)
        {
            int left = CombatConfigurations.CurrentCombatInfo.fullRewardAtWave - roundNumber;
            if (left == 1)
            {
                return "Only this round left to save all 3 kittens!";
            }
            else if (left > 1)
            {
                return left + " rounds left to save all 3 kittens!";
            }
        }
        if (roundNumber < CombatConfigurations.CurrentCombatInfo.normalRewardAtWave)
        {
            int left = CombatConfigurations.CurrentCombatInfo.normalRewardAtWave - roundNumber;
            if (left == 1)
            {
                return "Only this round left to save 2 kittens!";
            }
            else if (left > 1)
            {
                return left + " rounds left to save 2 kittens!";
            }
        }
        return "Win to save 1 kitten!";
    }


    private void DrawRoundProgressBar()
    {
        // energy meter
        if (!framework.displayBuyMenu) {
            Rect starRect = new Rect(width / 2 + 15, 100, 32, 32);
            GUI.Box(new Rect(starRect.x + 18, starRect.y + 4, 64, 26), string.Empty, GUI.skin.GetStyle("Progressbar"));
            GUI.DrawTexture(starRect, starTexture);
            UtilityUI.DropShadowLabel(new Rect(starRect.x + 44, starRect.y + 6, 80, 32), framework.energy + "", Color.black, "BigLabel");
        }

        // round progress meter
        else if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            // Copies the deployment bar's rectangle, then moves it down 50, widens it 32 to the
            // left and 8 to the right, and uses it as the hint box.
            Rect messageRect = deploymentBar.area;
            messageRect.y += 50;
            messageRect.xMin -= 32f;
            messageRect.xMax += 8f;
            GUI.Box(messageRect, string.Empty, GUI.skin.GetStyle("Progressbar"));
            messageRect.y += 5;
            UtilityUI.DropShadowLabel(messageRect, WinInText(), Color.black, "WinInText");
        }

        GUI.DrawTexture(new Rect((resolution.x - waveMeterTexture.width) * 0.5f, 10, waveMeterTexture.width, waveMeterTexture.height), waveMeterTexture);
        deploymentBar.currentValue = framework.waveTimer;
        deploymentBar.Draw();
        // A full deployment bar switches the caption from the round number to the prompt to pick
        // pets. The caption rectangle is two thirds of the 1024 width and centred: x = (1024 -
        // 682.67) / 2 = 170.67.
        if (deploymentBar.currentValue >= deploymentBar.maxValue) {
            UtilityUI.DropShadowLabel(new Rect((resolution.x - (resolution.x / 3) * 2) / 2, 49, (resolution.x / 3) * 2, 40), "CHOOSE YOUR PETS", Color.black, "DeployProgressLabel");
        }
        else {
            UtilityUI.DropShadowLabel(new Rect((resolution.x - (resolution.x / 3) * 2) / 2, 49, (resolution.x / 3) * 2, 40), "ROUND " + roundNumber, Color.black, "DeployProgressLabel");
        }
    }

    private void DrawEndScreen()
    {
        // Runs on every GUI call once the framework reports the game ended, until BACK TO VILLAGE
        // sets getBackToVillageCounter. It keeps the buy menu hidden and both pause flags set the
        // whole time.
        if (framework.gameEnded && getBackToVillageCounter == 0) {
            GUI.matrix = Matrix4x4.identity;

            if (winnedFrames < 2) {
                loadingScreen.display = true;
                loadingScreen.DrawUI();
            }

            framework.displayBuyMenu = false;
            framework.paused = true;
            CombatManager.paused = true;

            GUI.matrix = Matrix4x4.identity;
            if (framework.playerWon) {
                // Win and loss screens each use their own scaling matrix from GUIScaleHelper. The
                // matrix is reset to identity after the button.
                GUI.matrix = GUIScaleHelper.GetYouWinMatrix();
            }
            else {
                GUI.matrix = GUIScaleHelper.GetYouLoseMatrix();
            }

            GUI.Box(new Rect((resolution.x - winScreenWidth) / 2, (resolution.y - winScreenHeight) / 2 + yYouWinOffset, winScreenWidth, winScreenHeight), string.Empty);
            if (framework.playerWon) {
                GUI.DrawTexture(new Rect(512 - youWinOnly.width * 0.5f, ((resolution.y - winScreenHeight) / 2) - youWinOnly.height + yYouWinOffset, youWinOnly.width, youWinOnly.height), youWinOnly);
                // endAudioPlayed makes the sound and the battle-won quest event fire only once,
                // even though this block repeats on every GUI call.
                if (!endAudioPlayed) {
                    Fabric.EventManager.Instance.PostEvent("CombatBattleWin");
                    QuestComInterface.SendEvent(QuestComInterface.GameEvent.BATTLE_WON, CombatConfigurations.CurrentLevel);
                    endAudioPlayed = true;
                }
                // rewardsGiven only becomes true at the end of this method, so the first calls
                // show the no-rewards text until the rewards have been worked out.
                if (rewardsGiven) {
                    UtilityUI.DropShadowLabel(new Rect((resolution.x - 300) / 2, resolution.y * 0.5f - 120, 300, 32), "KITTENS SAVED:", Color.black, guiSkin.GetStyle("YouWinText"));
                    UtilityUI.DropShadowLabel(new Rect((resolution.x - 300) / 2, resolution.y * 0.5f + 48, 300, 32), "YOUR REWARDS:", Color.black, guiSkin.GetStyle("YouWinText"));
                    DrawRewards(true);
                }
                else {
                    UtilityUI.DropShadowLabel(new Rect((resolution.x - 300) / 2, resolution.y * 0.5f - 32 + yYouWinOffset, 300, 32), "NO REWARDS GIVEN", Color.black, guiSkin.GetStyle("BuyMenuContentHeader"));
                }
                DrawPuppies();
            }
            else {
                GUI.DrawTexture(new Rect((resolution.x - winLabelWidth) / 2, ((resolution.y - winScreenHeight) / 2) - winLabelHeight * 0.5f + 20, winLabelWidth, winLabelHeight), titleDock);
                UtilityUI.DropShadowLabel(new Rect((resolution.x - winLabelWidth) / 2, ((resolution.y - winScreenHeight) / 2) - winLabelHeight * 0.5f + 20, winLabelWidth, winLabelHeight), "YOU LOST!", Color.black, guiSkin.GetStyle("YouWinText"));

                if (!endAudioPlayed) {
                    Fabric.EventManager.Instance.PostEvent("CombatBattleLoss");
                    endAudioPlayed = true;
                }

                // On a loss, the screen shows no rewards when the list is empty, or when its only
                // item is a coin reward while moneyToReturn is zero.
                if (combatRewards.Count == 0 || (combatRewards.Count == 1 && combatRewards[0].texture == coin && moneyToReturn == 0)) {
                    Debug.Log("No rewards shown" + combatRewards.Count);
                    UtilityUI.DropShadowLabel(new Rect((resolution.x - 400) / 2, resolution.y * 0.5f - 32 + yYouWinOffset, 400, 32), "NO REWARDS GIVEN", Color.black, guiSkin.GetStyle("BuyMenuContentHeader"));
                }
                else if (combatRewards.Count > 0) {
                    UtilityUI.DropShadowLabel(new Rect((resolution.x - 300) / 2, resolution.y * 0.5f + 48 - 90, 300, 32), "YOUR REWARDS:", Color.black, guiSkin.GetStyle("YouWinText"));
                    DrawRewards(false);
                }
            }

            // The button is created before its texture and label are drawn. The three calls below
            // draw the visible art over the same rectangle.
            if (GUI.Button(new Rect((resolution.x - 389) / 2, (resolution.y - winScreenHeight) / 2 + winScreenHeight - winLabelHeight * 0.5f + yYouWinOffset, 389, 84), "BACK TO VILLAGE")) {
                Debug.Log("BackToVillage");
                ServerCall.SyncServerNow();
                FlurryAgent.Instance.logBattleOutcome(framework.playerWon, PlayerPrefs.GetInt("LastBattleID"));
                FlurryAgent.Instance.logMapExit();
                Fabric.EventManager.Instance.PostEvent("UiOkButton");

                // The world map position only advances here, after AddCombatRewards has already
                // compared CurrentLevel against it. The first-clear reward check therefore still
                // sees the old position.
                if (framework.playerWon && CombatConfigurations.CurrentLevel > Account.WorldMapPosition) {
                    Account.WorldMapPosition = CombatConfigurations.CurrentLevel;
                }

                // tutorial pop-up mark
                if (TutorialAgent.state == TutorialState.WAIT_COMBAT_TO_END) {
                    TutorialAgent.SetState(TutorialState.BUILD_DOGHOUSE_POPUP);
                }
                else if (TutorialAgent.state == TutorialState.WAIT_SECOND_COMBAT_TO_END) {
                    TutorialAgent.SetState(TutorialState.CONTINUE_YOUR_LIFE_POPUP);
                }

                // notify quest system
                foreach (UnitInformation info in killedEnemies) {
                    QuestComInterface.SendEvent(QuestComInterface.GameEvent.ORC_KILLED, info.unitID, info.unitAmount);
                    QuestComInterface.SendEvent(QuestComInterface.GameEvent.ANY_ORC_KILLED, info.unitAmount);
                }
                killedEnemies.Clear();

                loadingScreen.display = true;
                loadingScreen.DrawUI();
                getBackToVillageCounter = 1;
                GlobalUIManager.LoadLevel("NewVillage");
            }
            GUI.DrawTexture(new Rect((resolution.x - 389) / 2, (resolution.y - winScreenHeight) / 2 + winScreenHeight - winLabelHeight * 0.5f + yYouWinOffset, 389, 84), buyButton);
            UtilityUI.DropShadowLabel(new Rect((resolution.x - 389) / 2, (resolution.y - winScreenHeight) / 2 + winScreenHeight - winLabelHeight * 0.5f + yYouWinOffset, 389, 84), "BACK TO VILLAGE", Color.black, guiSkin.GetStyle("YouWinText"));
            GUI.matrix = Matrix4x4.identity;

            // The first call only sets resultsDraw, so the refund and reward calculations run from
            // the second call onward. The woundedReturned and rewardsGiven flags make each
            // calculation happen once.
            if (resultsDraw) {
                if (!woundedReturned) {
                    // Must run before AddCombatRewards, because the coin reward adds the
                    // moneyToReturn computed here.
                    ReturnPetPrices();
                    woundedReturned = true;

                    AddCombatRewards(framework.playerWon, CombatConfigurations.CurrentLevel);
                }

                if (!rewardsGiven) {
                    DealRewards();
                    rewardsGiven = true;
                }

                loadingScreen.display = false;
            }
            else {
                resultsDraw = true;
            }
        }
    }

    private void PetBuyBar()
    {
        // Everything in the bar is drawn in the bottom-anchored matrix space. The matrix goes back
        // to identity at the end of the method.
        GUI.matrix = GUIScaleHelper.GetBottomMatrix();
        width = bannerTexture.width;
        height = bannerTexture.height;

        // energy meter bar
        float spaceX = 48;
        // Centres one 48-pixel star for each energy point above the bar. With width 800 and energy
        // 3, startX = (800 - 144) / 2 = 328.
        float startX = (width - framework.energy * spaceX) * 0.5f;
        for (int i = 0; i < framework.energy; i++) {
            GUI.DrawTexture(new Rect(buyMenuLocation.x + startX + 4 + (spaceX * i), (buyMenuLocation.y - (spaceX * 1.03f)), spaceX, spaceX), starTexture);
        }

        GUI.BeginGroup(new Rect(buyMenuLocation.x, buyMenuLocation.y, width, height), string.Empty);
        GUI.DrawTexture(new Rect(0, 0, width, height), bannerTexture);

        // Tracks the lowest cost across all pet types shown. The Go press uses it to decide
        // whether the player can still afford something.
        int cheapestUnitCost = int.MaxValue;
        List<UnitInformation> unitGroups = PlayerArmyInformation.GetUnitGroupsForCombatWindow();
        int counter = 0;

        foreach (UnitInformation info in unitGroups) {
            int availableOfThis = unitGroups.Count;
            float startPoint = menuPadding + (counter) * (menuButtonSize + menuPadding);
            float heightPoint = menuPadding;
            int cost = CombatUnitInformations.GetUnitInformation(info.unitID).cost;
            cheapestUnitCost = cheapestUnitCost > cost ? cost : cheapestUnitCost;
            Rect buttonRect = new Rect(startPoint, heightPoint, menuButtonSize, 114);

            // check if special unit should be drawn in silhouette
            if (info.unitID == 2 && !Account.DogSeen) {
                GUI.DrawTexture(buttonRect, prefabContainer.GetPrefabInfo(info.unitID).unitSilhouette);
            }
            else if (info.unitID == 5 && !Account.BearSeen) {
                GUI.DrawTexture(buttonRect, prefabContainer.GetPrefabInfo(info.unitID).unitSilhouette);
            }
            else if (info.unitID == 6 && !Account.TurtleSeen) {
                GUI.DrawTexture(buttonRect, prefabContainer.GetPrefabInfo(info.unitID).unitSilhouette);
            }
            else if (framework.energy < cost || GetUnitsAvailable(info.unitID) == 0) {
                GUI.DrawTexture(buttonRect, prefabContainer.GetPrefabInfo(info.unitID).unitBWImage);
            }
            else {
                GUI.DrawTexture(buttonRect, prefabContainer.GetPrefabInfo(info.unitID).unitImage); 
            }

            // buy button
            if (GUI.Button(new Rect(startPoint, heightPoint, menuButtonSize, menuButtonSize), string.Empty, GUIStyle.none)
                && GetUnitsAvailable(info.unitID) != 0) {

                // tutorial logic
                if ((TutorialAgent.state == TutorialState.BUY_CATS_FOR_FIRST && info.unitID == 1)
                    || (TutorialAgent.state == TutorialState.BUY_HOUNDS_FOR_SECOND && info.unitID == 2)
                    || (TutorialAgent.state == TutorialState.BUY_CATS_FOR_SECOND && info.unitID == 1)
                    || (TutorialAgent.state == TutorialState.WAIT_COMBAT_TO_END)
                    || (TutorialAgent.state == TutorialState.WAIT_SECOND_COMBAT_TO_END)
                    || (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)) {
                    if (framework.energy >= cost) {
                        // create new unit
                        int row = unitsLaunched / 7;
                        float heightBias = Mathf.RoundToInt(row) * -2;
                        float sideBias = ((unitsLaunched % 7 + 1) / 2) * 2;
                        if ((unitsLaunched + 1) % 2 == 0) {
                            sideBias *= -1;
                        }
                        GameObject newUnit = (GameObject)Instantiate(prefabContainer.GetPrefabInfo(info.unitID).unitPrefab, new Vector3(ownBase.transform.position.x + sideBias, 0, ownBase.transform.position.z + 2 - heightBias), Quaternion.identity);
                        UnitScript unitScript = newUnit.GetComponent<UnitScript>();
                        // Every combat stat on the spawned pet is copied from
                        // CombatUnitInformations for its ID, and health also sets maxHealth.
                        unitScript.attackRange = CombatUnitInformations.GetUnitInformation(info.unitID).attackRange;
                        unitScript.energyAmount = CombatUnitInformations.GetUnitInformation(info.unitID).energyAmount;
                        unitScript.agroRange = CombatUnitInformations.GetUnitInformation(info.unitID).agroRange;
                        unitScript.collisionRange = CombatUnitInformations.GetUnitInformation(info.unitID).collisionRange;
                        unitScript.damage = CombatUnitInformations.GetUnitInformation(info.unitID).damage;
                        unitScript.health = CombatUnitInformations.GetUnitInformation(info.unitID).health;
                        unitScript.maxHealth = CombatUnitInformations.GetUnitInformation(info.unitID).health;
                        unitScript.moveSpeed = CombatUnitInformations.GetUnitInformation(info.unitID).moveSpeed;
                        unitScript.attackSpeed = CombatUnitInformations.GetUnitInformation(info.unitID).attackSpeed;
                        unitScript.unitID = info.unitID;

                        //add score points
                        framework.energy -= CombatUnitInformations.GetUnitInformation(info.unitID).cost;
                        // The pet is recorded in containUnits for the end-of-battle refund and in
                        // launchUnits for undo, and one is taken from stock.
                        containUnits.Add(new UnitContainer());
                        containUnits[containUnits.Count - 1].uInfo = info;
                        containUnits[containUnits.Count - 1].unit = newUnit;
                        ReduceUnitsAvailable(info.unitID);

                        launchUnits.Add(newUnit);
                        unitsLaunched++;
                    }
                }
                // The first tutorial step only moves on once more than one pet has been placed.
                if (TutorialAgent.state == TutorialState.BUY_CATS_FOR_FIRST && info.unitID == 1 && unitsLaunched > 1) {
                    TutorialAgent.SetState(TutorialState.START_WAVE_FOR_FIRST);
                }
                else if (TutorialAgent.state == TutorialState.BUY_HOUNDS_FOR_SECOND && info.unitID == 2) {
                    TutorialAgent.SetState(TutorialState.BUY_CATS_FOR_SECOND);
                }
                else if (TutorialAgent.state == TutorialState.BUY_CATS_FOR_SECOND && info.unitID == 1) {
                    TutorialAgent.SetState(TutorialState.START_WAVE_FOR_SECOND);
                }
            }
            GUI.enabled = true;
            // unit cost info
            if (availableOfThis == unitGroups.Count && GetUnitsAvailable(info.unitID) != 0) {
                int starSize = 18;
                int starsStartX = (menuButtonSize - cost * starSize) / 2;
                for (int i = 0; i < cost; i++) {
                    GUI.DrawTexture(new Rect(startPoint + starsStartX + starSize * i, heightPoint + menuButtonSize, starSize, starSize), starTexture);
                }
                UtilityUI.DropShadowLabel(new Rect(startPoint + 4 + 4, heightPoint + 4, 50, 18), GetUnitsAvailable(info.unitID) + " ", Color.black, "UnitCostLabel");
            }
            counter++;
        }

        // draw go button
        if (CombatConfigurations.CurrentLevel < 3 && (framework.waveCount < 3) && unitsLaunched < 2 &&
            (TutorialAgent.state == TutorialState.WAIT_COMBAT_TO_END || TutorialAgent.state == TutorialState.WAIT_SECOND_COMBAT_TO_END)) {
            GUI.DrawTexture(new Rect(width - menuButtonSize - menuPadding - 4, (149 - menuButtonSize) * 0.5f, menuButtonSize, menuButtonSize), startBWTexture);
        }
        else {
            GUI.DrawTexture(new Rect(width - menuButtonSize - menuPadding - 4, (149 - menuButtonSize) * 0.5f, menuButtonSize, menuButtonSize), startTexture);
            UtilityUI.DropShadowLabel(new Rect(width - menuButtonSize - menuPadding - 4, (149 - menuButtonSize) * 0.5f, menuButtonSize, menuButtonSize), "GO", Color.black, "UnitConvertFont");
            // While energyLeftSuggestion is true, Go is drawn but has no button, so it cannot be
            // pressed.
            if (!energyLeftSuggestion) {
                if (GUI.Button(new Rect(width - menuButtonSize - menuPadding - 4, (149 - menuButtonSize) * 0.5f, menuButtonSize, menuButtonSize), string.Empty, GUIStyle.none) ) {
                    if ((TutorialAgent.state == TutorialState.START_WAVE_FOR_FIRST)
                        || (TutorialAgent.state == TutorialState.START_WAVE_FOR_SECOND)
                        || (TutorialAgent.state == TutorialState.WAIT_COMBAT_TO_END)
                        || (TutorialAgent.state == TutorialState.WAIT_SECOND_COMBAT_TO_END)
                        || (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)) {
                        if (TutorialAgent.state == TutorialState.START_WAVE_FOR_FIRST) {
                            TutorialAgent.SetState(TutorialState.WAIT_COMBAT_TO_END);
                        }
                        else if (TutorialAgent.state == TutorialState.START_WAVE_FOR_SECOND) {
                            TutorialAgent.SetState(TutorialState.WAIT_SECOND_COMBAT_TO_END);
                        }

                        // Go always hides the buy menu. The round itself only starts in the else
                        // branch.
                        framework.displayBuyMenu = false;
                        if (showReminderCount > 0 && framework.energy >= cheapestUnitCost) {
                            energyLeftSuggestion = true;
                        }
                        else {
                            CombatManager.paused = false;
                            roundNumber++;
                            Fabric.EventManager.Instance.PostEvent("CombatBattleStart");
                            // reset unit list to original
                            resetUnits.Clear();
                            // Pets placed this round are now taken out of the player's army one at
                            // a time. Clearing launchUnits means undo taps can no longer take them
                            // back.
                            foreach (GameObject unitObj in launchUnits) {
                                UnitScript unitScript = unitObj.GetComponent<UnitScript>();
                                PlayerArmyInformation.AddUnits(unitScript.unitID, -1);
                            }
                            launchUnits.Clear();

                            foreach (UnitInformation info in unitsAvailable) {
                                UnitInformation copy = new UnitInformation();
                                copy.unitAmount = info.unitAmount;
                                copy.unitID = info.unitID;
                                copy.buildingID = info.buildingID;
                                resetUnits.Add(copy);
                            }

                            unitsLaunched = 0;
                            // Resetting waveTimer empties the deployment bar, so the caption shows
                            // the new round number.
                            framework.waveTimer = 0;
                        }
                    }
                }
            }
        }
        GUI.enabled = true;
        GUI.EndGroup();

        if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED) {
            // Undo taps are only checked after the tutorial, and only while the buy bar is open.
            CheckResetUnit();
        }
        GUI.matrix = Matrix4x4.identity;
    }


    void OnGUI()
    {
        // Stars are drawn before the scale matrix is applied. Their positions come straight from
        // WorldToScreenPoint in real screen pixels.
        HandleStars();

        if (TutorialAgent.state != TutorialState.START_COMBAT_POPUP)
        {
            // Later calls draw over earlier ones, so the give-up prompt, the loading screen and
            // the connection alert come last to stay on top.
            GUI.matrix = Matrix4x4.Scale(new Vector3(scaleVector.x, scaleVector.y, 1));
            GUI.skin = guiSkin;

            ForfeitButton();
            if (!framework.gameEnded && framework != null) {
                DrawRoundProgressBar();
            }

            DrawEndScreen();

            if (framework.displayBuyMenu) {
                PetBuyBar();
            }
        }

        GlobalUIManager.areYouSureScript.DrawUI();
        loadingScreen.DrawUI();
        GUI.matrix = Matrix4x4.identity;
        DisplayConnectionErrorMessage(guiSkin);
    }

    /// <summary>
    /// Draws three kitten slots on the win screen and moves the level's stored PuppyState up one
    /// step per slot earned. If the stored state is Nothing, a win with waveCount 3,
    /// normalRewardAtWave 4 and fullRewardAtWave 2 goes Nothing to FirstPuppy to TwoSaved and stops
    /// there. A stored state past the one a step expects stays as it is. puppyStateSet means the
    /// state is written only once per scene.
    /// </summary>
    private void DrawPuppies()
    {
        float spaceX = 80;
        float offsetY = -70;
        float scalar = 0.5f;
        PuppyState state = Account.GetPuppyStats(CombatConfigurations.CurrentLevel);
        if (framework.playerWon) {
            GUI.DrawTexture(new Rect(512 - spaceX - puppyIcon.width * scalar * 0.5f, 384 + offsetY, puppyIcon.width * scalar, puppyIcon.height * scalar), puppyIcon);
            if (state == PuppyState.Nothing) {
                state = PuppyState.FirstPuppy;
            }
        }
        else {
            GUI.DrawTexture(new Rect(512 - spaceX - puppySlot.width * scalar * 0.5f, 384 + offsetY, puppySlot.width * scalar, puppySlot.height * scalar), puppySlot);
        }

        // The second and third slots are earned when the wave count is at or below the normal and
        // full thresholds. On a loss, all three slots show empty.
        if (CombatConfigurations.CurrentCombatInfo.normalRewardAtWave >= framework.waveCount && framework.playerWon) {
            GUI.DrawTexture(new Rect(512 - puppyIcon.width * scalar * 0.5f, 384 + offsetY, puppyIcon.width * scalar, puppyIcon.height * scalar), puppyIcon);
            if (state == PuppyState.FirstPuppy) {
                state = PuppyState.TwoSaved;
            }
        }
        else {
            GUI.DrawTexture(new Rect(512 - puppySlot.width * scalar * 0.5f, 384 + offsetY, puppySlot.width * scalar, puppySlot.height * scalar), puppySlot);
        }

        if (CombatConfigurations.CurrentCombatInfo.fullRewardAtWave >= framework.waveCount && framework.playerWon) {
            GUI.DrawTexture(new Rect(512 + spaceX - puppyIcon.width * scalar * 0.5f, 384 + offsetY, puppyIcon.width * scalar, puppyIcon.height * scalar), puppyIcon);
            if (state == PuppyState.TwoSaved) {
                state = PuppyState.AllRescued;
            }
        }
        else {
            GUI.DrawTexture(new Rect(512 + spaceX - puppySlot.width * scalar * 0.5f, 384 + offsetY, puppySlot.width * scalar, puppySlot.height * scalar), puppySlot);
        }
        if (!puppyStateSet) {
            Account.SetPuppyStats(CombatConfigurations.CurrentLevel, state);
            puppyStateSet = true;
        }
    }

    /// <summary>
    /// Undoes the most recent placement when the player taps the ground region z between -17 and -6
    /// with x below 3. The undo refunds the pet's cost in energy, returns it to stock, destroys it
    /// through ResetDestroy and drops it from launchUnits and containUnits. Only one pet is undone
    /// per tap. A 100 ms cooldown follows, which at about 16 ms per frame lasts roughly seven
    /// frames.
    /// </summary>
    private void CheckResetUnit()
    {
        if (IsTap() && unitResetTimerMillis <= 0) {
            //resetUnitButton
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            float rayDistance = 0f;
            Vector3 raycastHitPoint = new Vector3(0f, 0f, 0f);
            // If the ray misses the ground plane, the hit point stays at the origin, which lies
            // outside the region tested.
            if (raycastPlane.Raycast(ray, out rayDistance)) {
                raycastHitPoint = ray.GetPoint(rayDistance);
            }
            if (raycastHitPoint.z > -17f && raycastHitPoint.z < -6f && raycastHitPoint.x < 3f) {
                // Stock goes back to the first unitsAvailable entry whose ID matches the last
                // placed pet. With no pets in launchUnits, nothing changes except the cooldown
                // reset.
                foreach (UnitInformation info in unitsAvailable) {
                    if (launchUnits.Count != 0 && launchUnits[launchUnits.Count - 1].GetComponent<UnitScript>().unitID == info.unitID) {
                        info.unitAmount++;
                        Debug.Log("launchCount: " + launchUnits.Count);
                        framework.energy += CombatUnitInformations.GetUnitInformation(launchUnits[launchUnits.Count - 1].GetComponent<UnitScript>().unitID).cost;
                        launchUnits[launchUnits.Count - 1].GetComponent<UnitScript>().ResetDestroy();
                        Debug.Log("launchCount: " + launchUnits.Count);
                        launchUnits.RemoveAt(launchUnits.Count - 1);
                        Debug.Log("launchCount: " + launchUnits.Count);
                        if (containUnits.Count > 0) {
                            containUnits.Remove(containUnits[containUnits.Count - 1]);
                        }
                        unitsLaunched--;
                        break;
                    }
                }
                unitResetTimerMillis = unitResetTimeSkip;
            }
        }
        else if (unitResetTimerMillis > -1) {
            unitResetTimerMillis -= (int)(Time.deltaTime * 1000);
        }
    }

    /// <summary>
    /// A tap is a release inside a 30-pixel square centred on the release point that contains the
    /// press point. Pressing at (100,100) and releasing at (110,95) counts; releasing at (120,100)
    /// does not. A release that fails the test clears the stored press point.
    /// </summary>
    private bool IsTap()
    {
        if (Input.GetButtonDown("Fire1")) {
            pressedMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            tapRadius = 30;
        }
        if (Input.GetButtonUp("Fire1")) {
            if (new Rect(Input.mousePosition.x - tapRadius * 0.5f, Input.mousePosition.y - tapRadius * 0.5f, tapRadius, tapRadius).Contains(pressedMousePosition)) {
                return true;
            }
            else {
                pressedMousePosition = new Vector2(0, 0);
            }
        }
        return false;
    }

    private Texture2D blackPixel;

    private void DisplayConnectionErrorMessage(GUISkin skin)
    {
        // While the alert flag is set, this covers the whole screen in black, marks a window as
        // open and draws the message with a Refresh button.
        if (ServerCall.showAlert) {
            // The 1x1 black texture is made once, on the first GUI call that shows the alert.
            if (blackPixel == null) {
                blackPixel = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                blackPixel.SetPixel(0, 0, new Color(0, 0, 0, 1));
                blackPixel.Apply();
            }
            // Drawn before the top matrix is applied, so the black cover fills the real screen
            // size and not the reference layout.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackPixel);
            GUI.matrix = GUIScaleHelper.GetTopMatrix();
            GlobalUIManager.someWindowIsOn = true;
            Rect retryRect = new Rect(512 - connectionAccept.width / 2f, 484 - connectionAccept.height / 2f, connectionAccept.width, connectionAccept.height);
            GUI.DrawTexture(new Rect((1024 - noConnectionOrc.width) * 0.5f, 404 - noConnectionOrc.height, noConnectionOrc.width, noConnectionOrc.height), noConnectionOrc);
            // Refresh clears the alert and sets showAlertIfConnectionError, so ServerCall can
            // raise it again later.
            if (GUI.Button(retryRect, string.Empty, GUIStyle.none)) {
                ServerCall.showAlert = false;
                ServerCall.showAlertIfConnectionError = true;
            }
            GUI.Box(new Rect(242, 284, 540, 200), string.Empty);
            UtilityUI.DropShadowLabel(new Rect(292, 284, 440, 200), "Connection error! This game requires an Internet connection.", Color.black, skin.GetStyle("FinishNowText"));
            GUI.DrawTexture(retryRect, connectionAccept);
            UtilityUI.DropShadowLabel(retryRect, "Refresh", Color.black, skin.GetStyle("FinishNowText"));
            GUI.matrix = Matrix4x4.identity;
            GlobalUIManager.loadingScreen.DrawUI();
        }
    }

    /// <summary>
    /// Draws every object tagged CombatStar at its projected screen position and collects it on
    /// press. A star is collected when the point where the cursor ray meets the ground plane is
    /// within starRadius of it in 3D. Nothing is drawn or collected once the game has ended.
    /// </summary>
    private void HandleStars()
    {
        GameObject[] stars = GameObject.FindGameObjectsWithTag("CombatStar");
        Vector3 rayCollisionPoint = Vector3.zero;
        if (mainCamera == null) {
            mainCamera = Camera.mainCamera;
        }
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        float rayDistance = 1000f;
        if (raycastPlane.Raycast(ray, out rayDistance)) {
            rayCollisionPoint = ray.GetPoint(rayDistance);
        }

        if (!framework.gameEnded) {
            foreach (GameObject star in stars) {
                Vector3 screenPosition = mainCamera.WorldToScreenPoint(star.transform.position);
                // WorldToScreenPoint counts y up from the bottom, while GUI rectangles count down
                // from the top, so y is flipped.
                screenPosition.y = Screen.height - screenPosition.y;

                // hack for iphone4 where the stars are drawn illegibly big
                if (Screen.width < 500) {
                    // Screens narrower than 500 pixels draw stars at half size. The offset keeps
                    // them centred: x - w/2 + w/4 = x - w/4.
                    float scale = 0.50f;
                    GUI.DrawTexture(new Rect(screenPosition.x - starTexture.width / 2 + (starTexture.width * scale) / 2, screenPosition.y - starTexture.height / 2 + (starTexture.height * scale) / 2, starTexture.width * scale, starTexture.height * scale), starTexture);
                }
                else {
                    GUI.DrawTexture(new Rect(screenPosition.x - starTexture.width / 2, screenPosition.y - starTexture.height / 2, starTexture.width, starTexture.height), starTexture);
                }

                if (Input.GetButtonDown("Fire1")) {
                    if (((rayCollisionPoint - star.transform.position).sqrMagnitude) <= starRadius * starRadius) {
                        star.GetComponent<StarScript>().Collect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws each reward's icon with its amount 54 pixels below the icon's top, skipping entries
    /// whose drawThis is false.
    /// </summary>
    private void DrawRewards(bool combatWon)
    {
        if (combatWon) {
            foreach (RewardObject info in combatRewards) {
                if (info.drawThis) {
                    GUI.DrawTexture(info.rectangle, info.texture);
                    UtilityUI.DropShadowLabel(new Rect(info.rectangle.x, info.rectangle.y + 54, 80, 80), "" + info.amount, Color.black, guiSkin.GetStyle("YouWinText"));
                }
            }
        }
        else {
            foreach (RewardObject info in combatRewards) {
                if (info.drawThis) {
                    GUI.DrawTexture(info.rectangle, info.texture);
                    UtilityUI.DropShadowLabel(new Rect(info.rectangle.x, info.rectangle.y + 54, 80, 80), "" + info.amount, Color.black, guiSkin.GetStyle("YouWinText"));
                }
            }
        }
    }

    /// <summary>
    /// Pays each reward into the account by matching its texture to the coin or premium texture. A
    /// reward with any other texture is ignored.
    /// </summary>
    private void DealRewards()
    {
        for (int i = 0; i < combatRewards.Count; i++) {
            Texture target = combatRewards[i].texture;
            if (target == coin) {
                Account.AddResource(ResourceReward.ResourceType.Currency, combatRewards[i].amount);
            }
            else if (target == premium) {
                Account.AddResource(ResourceReward.ResourceType.Premium, combatRewards[i].amount);
            }
        }
    }

    /// <summary>
    /// Gives the next reward slot, 80 pixels square and 90 apart. The row is offset by the reward
    /// count and the y offset is 87 on a win and -3 on a loss. With one reward on a win, the slot
    /// is at x = (1024 - 89) / 2 = 467.5 and y = 384 + 87 = 471. Each call advances
    /// rewardRectCount.
    /// </summary>
    private Rect GetNextRectangleForRewards(bool playerWon)
    {
        Rect rewardRect;
        float offset = 87;
        if (!playerWon) offset = offset - 90;
        rewardRect = new Rect((resolution.x - (90 * combatRewards.Count - 1)) / 2 + (90 * rewardRectCount), resolution.y * 0.5f + offset, 80, 80);
        rewardRectCount++;
        return rewardRect;
    }

    private void AddCombatRewards(bool combatWon, int level)
    {
        //if need to give reward
        if (combatWon && CombatConfigurations.CurrentLevel > Account.WorldMapPosition) {
            //money
            if (0 != CombatConfigurations.CurrentCombatInfo.rewardedCurrency) {
                RewardObject coinReward = new RewardObject();
                coinReward.amount = CombatConfigurations.CurrentCombatInfo.rewardedCurrency;
                coinReward.texture = coin;
                // The coin reward adds the pet refund to the level's currency and is clamped at
                // zero. A total of zero is left out of the list.
                coinReward.amount += moneyToReturn;
                if (coinReward.amount < 0) {
                    coinReward.amount = 0;
                }
                if (coinReward.amount != 0) {
                    combatRewards.Add(coinReward);
                }
            }
            //premium
            if (0 != CombatConfigurations.CurrentCombatInfo.rewardedPremium) {
                RewardObject premiumReward = new RewardObject();
                premiumReward.amount = CombatConfigurations.CurrentCombatInfo.rewardedPremium;
                premiumReward.texture = premium;
                if (premiumReward.amount != 0) {
                    combatRewards.Add(premiumReward);
                }
            }
        }
        else {
            RewardObject coinReward = new RewardObject();
            coinReward.texture = coin;
            coinReward.amount = moneyToReturn;
            if (coinReward.amount < 0) {
                coinReward.amount = 0;
            }
            if (coinReward.amount != 0) {
                combatRewards.Add(coinReward);
            }
        }
        // Slots are assigned only after the list is complete, because their centring depends on
        // the final count.
        for (int i = 0; i < combatRewards.Count; i++) {
            combatRewards[i].rectangle = GetNextRectangleForRewards(combatWon);
        }
    }

    /// <summary>
    /// Groups every bought pet by unit ID into survivors and fallen, using whether its object still
    /// exists, and sums the building unit cost for each group. Both groups add their cost the same
    /// way. The raw total is sent to the server under "Combat" + level + "cost" before the level's
    /// return rate is applied. For example, two cats at 10 and one dog at 20 give 40, and a rate of
    /// 0.5 leaves 20.
    /// </summary>
    private void ReturnPetPrices()
    {
        moneyToReturn = 0;
        List<UnitCoffin> deadUnits = new List<UnitCoffin>();
        List<UnitCoffin> aliveUnits = new List<UnitCoffin>();
        foreach (UnitContainer info in containUnits) {
            if (info.unit != null) {
                bool existsSame = false;
                foreach (UnitCoffin coff in aliveUnits) {
                    if (coff.unitID == info.uInfo.unitID) {
                        coff.amount++;
                        existsSame = true;
                    }
                }
                if (!existsSame) {
                    aliveUnits.Add(new UnitCoffin(info.uInfo.unitID, 1));
                }
            }
            else {
                bool existsSame = false;
                foreach (UnitCoffin coff in deadUnits) {
                    if (coff.unitID == info.uInfo.unitID) {
                        coff.amount++;
                        existsSame = true;
                    }
                }
                if (!existsSame) {
                    deadUnits.Add(new UnitCoffin(info.uInfo.unitID, 1));
                }
            }
        }
        //dead
        foreach (UnitCoffin item in deadUnits) {
            Debug.Log("UnitType: " + item.unitID + " amount: " + item.amount);
            int cost = UnitBuildings.GetBuildingInformation(PlayerArmyInformation.GetBuildingIDWithUnitID(item.unitID)).unitCost;
            Debug.Log("cost: " + cost);
            moneyToReturn += item.amount * cost;
        }
        //alive
        foreach (UnitCoffin item in aliveUnits) {
            Debug.Log("UnitType: " + item.unitID + " amount: " + item.amount);
            int cost = UnitBuildings.GetBuildingInformation(PlayerArmyInformation.GetBuildingIDWithUnitID(item.unitID)).unitCost;
            Debug.Log("cost: " + cost);
            moneyToReturn += item.amount * cost;
        }
        // Sent before the return rate is applied, so the server receives the unscaled total.
        ServerCall.SetParameter("Combat" + CombatConfigurations.CurrentLevel + "cost", moneyToReturn.ToString());
        float returnRate = CombatConfigurations.CurrentCombatInfo.unitReturnRate;
        Debug.Log("returned: " + moneyToReturn + " * " + returnRate + " = " + (moneyToReturn * returnRate));
        // The cast to int drops any fraction, so 15 * 0.5 = 7.5 becomes 7.
        moneyToReturn = (int)((moneyToReturn) * returnRate);
    }

    /// <summary>
    /// Returns the stock of the first entry with this ID, or 0 when the ID is not in
    /// unitsAvailable.
    /// </summary>
    private int GetUnitsAvailable(int unitID)
    {
        foreach (UnitInformation info in unitsAvailable) {
            if (unitID == info.unitID) {
                return info.unitAmount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Decrements every entry with this ID, not just the first one.
    /// </summary>
    private void ReduceUnitsAvailable(int unitID)
    {
        foreach (UnitInformation info in unitsAvailable) {
            if (unitID == info.unitID) {
                info.unitAmount--;
            }
        }
    }
}
