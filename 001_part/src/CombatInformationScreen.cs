/*
 * Shows a pre-battle panel that compares the player's pet counts with the enemy orcs summed over
 * every wave of the chosen combat, and lets the player start or cancel the combat. Start builds
 * all rects in a virtual 1024x768 layout and a GUI matrix that scales by screen height and centres
 * horizontally. Activate then sets the level, counts units, decides whether starting is allowed
 * and places icons, and it relies on the rects built in Start. OnGUI draws the panel while it is
 * visible and opens a "not enough pets" modal when start is pressed without pets. Otherwise it
 * loads the combat level. On every frame, visible or not, it also draws the loading screen and,
 * when the server alert flag is set, a full-screen connection error window.
 */
using UnityEngine;

public class CombatInformationScreen : MonoBehaviour
{
    #region Serialized Properties

    public int screenWidth = 1024;
    /// <summary>
    /// Virtual layout height: yScale is derived from it, and it vertically centres both the main
    /// group and the modal group.
    /// </summary>
    public int screenHeight = 768;

    /// <summary>
    /// Start only proceeds when this value is at most Account.WorldMapPosition + 1. For example,
    /// map position 3 allows combats 1 to 4, and a higher combat just plays the click sound.
    /// </summary>
    public int combatNumber = 1;
    public string levelToLoad = "NewCombat";

    /// <summary>
    /// Overwritten by Activate from the current pet counts, so the inspector value only matters
    /// before the first Activate.
    /// </summary>
    public bool startAllowed = true;

    #endregion // Serialized Properties

    #region Textures

    public Texture2D titleDockTexture;
    public Texture2D cancelButton;
    public Texture2D startCombatButton;
    public Texture2D startCombatButtonDenied;
    public Texture2D catTexture;
    public Texture2D dogTexture;
    public Texture2D turtleTexture;
    public Texture2D bearTexture;

    public Texture2D gruntTexture;
    public Texture2D throwGruntTexture;
    public Texture2D shamanTexture;

    public Texture2D connectionAccept;
    #endregion // Textures

    public GUISkin skin;

    #region Rects

    private Rect groupRect;
    private Rect backgroundRect;
    private Rect titleRect;
    private Rect closeRect;
    private Rect startButtonRect;

    private Rect ownUnitRect;
    private Rect enemyUnitRect;
    private Rect versusRect;

    private Rect requiredGroupRect;
    private Rect requiredBackgroundRect;
    private Rect requiredOKRect;
    private Rect requiredTitleRect;
    private Rect requiredContentBackground;
    private Rect requiredTipRect;
    private Rect requiredCatRect;
    private Rect requiredDogRect;
    private Rect requiredTurtleRect;
    private Rect requiredBearRect;

    #endregion //Rects

    /// <summary>
    /// Ratio of real screen height to screenHeight, used as the uniform GUI scale on both axes.
    /// </summary>
    private float yScale = 1.0f;
    public bool visible = false;
    /// <summary>
    /// While true, OnGUI draws the dimmed "not enough pets" modal over the panel and the close
    /// button is ignored.
    /// </summary>
    public bool requiredInfoWindow = false;

    #region Unit Details

    /// <summary>
    /// Maps virtual layout coordinates to screen pixels; it is also used by
    /// GetArrowPositionStartCombat to report screen positions.
    /// </summary>
    private Matrix4x4 guiMatrix;

    /// <summary>
    /// Number of pet types with a non-zero count; it decides how wide the centred icon row is.
    /// </summary>
    private int ownUnitTypeAmount = 0;
    private Rect catRect;
    private int catAmount = 0;
    private Rect dogRect;
    private int dogAmount = 0;
    private Rect turtleRect;
    private int turtleAmount = 0;
    private Rect bearRect;
    private int bearAmount = 0;

    /// <summary>
    /// Number of enemy types whose total over all waves is non-zero; it centres the enemy icon row.
    /// </summary>
    private int enemyUnitTypeAmount = 0;
    private Rect gruntRect;
    private int gruntAmount = 0;
    private Rect throwGruntRect;
    private int throwGruntAmount = 0;
    private Rect shamanRect;
    private int shamanAmount = 0;

    #endregion // Unit Details

    //Texture2D for Black Screen
    public Texture2D backgroundOpaqueTexture;

    private int requiredUnitTypes;

    public LoadingScreenScript loadingScreen;

    /// <summary>
    /// Instantiate for all children. Preferable in Awake(), but this class
    /// is instaniated later.
    /// </summary>
    private void Start()
    {
        // The float cast avoids integer division. For example, a 1536-pixel-high screen gives 1536
        // / 768 = 2.0.
        yScale = Screen.height / (float)screenHeight;
        loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreenScript>();
        // Vertical position uses integer division: (768 - 649) / 2 = 59. Horizontal centring is
        // left to guiMatrix, so x stays 0.
        groupRect = new Rect(0, (screenHeight - 649) / 2, 631, 649);
        backgroundRect = new Rect(20, 20, 591, 609);

        // Title dock is centred on the group's top edge, the close button sits at the top-right
        // corner and the start button is centred on the bottom edge.
        titleRect = new Rect((groupRect.width - titleDockTexture.width) / 2f, 0, titleDockTexture.width, titleDockTexture.height);
        closeRect = new Rect(groupRect.width - cancelButton.width, 0, cancelButton.width, cancelButton.height);
        startButtonRect = new Rect((groupRect.width - startCombatButton.width) / 2f, groupRect.height - startCombatButton.height, startCombatButton.width, startCombatButton.height);

        // Both unit boxes are inset 60 on each side. versusRect fills the gap between them: y = 90
        // + 200 = 290 and height = 360 - 90 - 200 = 70.
        ownUnitRect = new Rect(60, 90, groupRect.width - 120, 200);
        enemyUnitRect = new Rect(60, 360, groupRect.width - 120, 200);
        versusRect = new Rect(ownUnitRect.x, ownUnitRect.y + ownUnitRect.height, ownUnitRect.width, enemyUnitRect.y - ownUnitRect.y - ownUnitRect.height);

        // Modal group is 690 wide, starts at x = -30, and its y is (768 - 340) / 2 = 214.
        requiredGroupRect = new Rect(-30, (screenHeight - 340) / 2, 420 + 270, 340);
        requiredBackgroundRect = new Rect(20, 20, requiredGroupRect.width - 40, requiredGroupRect.height - 40);
        requiredOKRect = new Rect((requiredGroupRect.width - startCombatButton.width) / 2f, requiredGroupRect.height - startCombatButton.height, startCombatButton.width, startCombatButton.height);
        requiredTitleRect = new Rect((requiredGroupRect.width - titleDockTexture.width) / 2f, 0, titleDockTexture.width, titleDockTexture.height);
        // Inner box is inset 32 on each side, with 64 at the top and 80 at the bottom to leave
        // room for the title dock and the OK button.
        requiredContentBackground = new Rect(requiredBackgroundRect.x + 32, requiredBackgroundRect.y + 64, requiredBackgroundRect.width - 64, requiredBackgroundRect.height - 128 - 16);
        requiredTipRect = new Rect(requiredContentBackground.x + 32, requiredContentBackground.y + 48, requiredContentBackground.width - 64, 64);
        // Translates x by (Screen.width - 651 * yScale) / 2 and then scales by yScale. For
        // example, on a 2048x1536 screen yScale is 2 and the offset is (2048 - 1302) / 2 = 373.
        guiMatrix = Matrix4x4.TRS(new Vector3((Screen.width - 651 * yScale) * 0.5f, 0, 0), Quaternion.identity, new Vector3(yScale, yScale, 1));
    }

    /// <summary>
    /// Calculates unit amounts for guis and enables the gui.
    /// </summary>
    /// <param name="level">Combat level.</param>
    public void Activate(int level)
    {
        // The level is set first so that CurrentCombatInfo and GetWave, read in CalculateAmounts,
        // describe this combat.
        CombatConfigurations.SetCurrentLevel(level);
        visible = true;
        // Counts must be computed before the allow check and the icon layout, because both read
        // them.
        CalculateAmounts();
        startAllowed = CheckIfCombatIsAllowed();
        CalculateIconLocations();
    }

    /// <summary>
    /// Calculates unit amounts for UI.
    /// </summary>
    private void CalculateAmounts()
    {
        // Everything is reset so that a second Activate for another combat does not carry over old
        // counts.
        ownUnitTypeAmount = 0;
        enemyUnitTypeAmount = 0;

        catAmount = 0;
        dogAmount = 0;
        bearAmount = 0;
        turtleAmount = 0;

        throwGruntAmount = 0;
        gruntAmount = 0;
        shamanAmount = 0;

        //Own units
        for (int i = 1; i < 9; i++)
        {
            // Only IDs 1, 2, 5 and 6 are read as pets (cat, dog, bear, turtle). The other IDs from
            // 1 to 8 are skipped.
            if (i == 1 || i == 2 || i == 5 || i == 6)
            {
                int amount = PlayerArmyInformation.GetUnitAmount(i); 
                // A zero amount is still stored below, but the type is not counted toward the row
                // width.
                if (amount != 0)
                {
                    ownUnitTypeAmount++; //Unit of a certain type was found
                }

                switch (i)
                {
                    case 1:
                        catAmount = amount;
                        break;
                    case 2:
                        dogAmount = amount;
                        break;
                    case 5:
                        bearAmount = amount;
                        break;
                    case 6:
                        turtleAmount = amount;
                        break;
                }
            }
        }

        //Enemy units
        for (int i = 0; i < CombatConfigurations.CurrentCombatInfo.WaveCount; i++)
        {
            // Amounts add up across waves. For example, 5 of ID 4 in wave 0 and 3 in wave 1 give
            // gruntAmount 8. IDs 3, 4 and 7 are counted, and ID 8 and unlisted IDs are ignored.
            foreach (UnitInformation unit in CombatConfigurations.GetWave(i))
            {
                switch (unit.unitID) //adds info to amounts whether type unit is found or not
                {
                    case 3:
                        throwGruntAmount += unit.unitAmount;
                        break;
                    case 4:
                        gruntAmount += unit.unitAmount;
                        break;
                    case 7:
                        shamanAmount += unit.unitAmount;
                        break;
                    case 8:
                        break;

                }
            }
        }

        // Types are counted from the summed totals, so a type that appears in several waves counts
        // only once.
        if (throwGruntAmount != 0)
        {
            enemyUnitTypeAmount++;
        }
        if (gruntAmount != 0)
        {
            enemyUnitTypeAmount++;
        }
        if (shamanAmount != 0)
        {
            enemyUnitTypeAmount++;
        }
    }

    /// <summary>
    /// Calculates the location of unit icons.
    /// </summary> 
    private void CalculateIconLocations()
    {
        float startX;

        //Hounds and Cats
        startX = (groupRect.width - ownUnitTypeAmount * catTexture.width - (ownUnitTypeAmount - 1) * 20) / 2f;

        // The index advances only when an icon is placed, so missing types leave no gap. The order
        // is cat, dog, turtle, bear.
        int ownUnitIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    if (catAmount != 0)
                    {
                        // Icon bottom sits 50 above the box bottom, which leaves room for the
                        // amount label OnGUI draws 2 below it. Rects of absent types keep old
                        // values but are never drawn.
                        catRect = new Rect(startX + (ownUnitIndex) * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        ownUnitIndex++;
                    }
                    break;
                case 1:
                    if (dogAmount != 0)
                    {
                        dogRect = new Rect(startX + (ownUnitIndex) * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        ownUnitIndex++;
                    }
                    break;
                case 2:
                    if (turtleAmount != 0)
                    {
                        turtleRect = new Rect(startX + (ownUnitIndex) * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        ownUnitIndex++;
                    }
                    break;
                case 3:
                    if (bearAmount != 0)
                    {
                        bearRect = new Rect(startX + (ownUnitIndex) * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        ownUnitIndex++;
                    }
                    break;
            }
        }
        //Grunts
        //Confirm icon locations for enemy units
        startX = (groupRect.width - enemyUnitTypeAmount * catTexture.width - (enemyUnitTypeAmount - 1) * 20) / 2f;

        int enemyUnitIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    if (throwGruntAmount != 0)
                    {
                        throwGruntRect = new Rect(startX + (enemyUnitIndex) * (catTexture.width + 20), enemyUnitRect.y + enemyUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        enemyUnitIndex++;
                    }
                    break;
                case 1:
                    if (gruntAmount != 0)
                    {
                        gruntRect = new Rect(startX + (enemyUnitIndex) * (catTexture.width + 20), enemyUnitRect.y + enemyUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        enemyUnitIndex++;
                    }
                    break;
                case 2:
                    if (shamanAmount != 0)
                    {
                        shamanRect = new Rect(startX + (enemyUnitIndex) * (catTexture.width + 20), enemyUnitRect.y + enemyUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
                        enemyUnitIndex++;
                    }
                    break;
                case 3:
                    break;
            }
        }
    }

    /// <summary>
    /// Checks if combat is allowed for the player.
    /// </summary>
    /// <returns>True, if combat is allowed.</returns>
    private bool CheckIfCombatIsAllowed()
    {
        // Combat is allowed when the player has at least one pet of any of the four types.
        int totalPets = catAmount + dogAmount + bearAmount + turtleAmount;
        if (totalPets != 0)
        {//If player has enough pets, start combat allowed, otherwise not
            return true;
        }
        return false;
    }

    void OnGUI()
    {
        GUI.skin = skin;
        // The matrix applies to all following drawing until it is reset to identity near the end
        // of OnGUI.
        GUI.matrix = guiMatrix;
        if (visible)
        {
            GUI.BeginGroup(groupRect);
            GUI.Box(backgroundRect, string.Empty);

            GUI.DrawTexture(titleRect, titleDockTexture);
            UtilityUI.DropShadowLabel(titleRect, "Battle", Color.black, "BuyMenuContentHeader");

            UtilityUI.DropShadowLabel(versusRect, "VS", Color.black, "VersusText");

            // Own unit amounts
			GUI.Box(ownUnitRect, string.Empty, "BuyMenuContentBox");	
            // A zero total replaces the icons with a "NO PETS!" label in the middle of the box.
            int playerPetsAmount = catAmount + dogAmount + bearAmount + turtleAmount;

            if (playerPetsAmount > 0)
            {
                if (catAmount != 0)
                {
                    GUI.DrawTexture(catRect, catTexture);
                    UtilityUI.DropShadowLabel(new Rect(catRect.x, catRect.y + catRect.height + 2, catRect.width, 24), catAmount.ToString(), Color.black, "BuyMenuInfoHeader");
                }
                if (dogAmount != 0)
                {
                    GUI.DrawTexture(dogRect, dogTexture);
                    UtilityUI.DropShadowLabel(new Rect(dogRect.x, dogRect.y + dogRect.height + 2, dogRect.width, 24), dogAmount.ToString(), Color.black, "BuyMenuInfoHeader");
                }
                if (turtleAmount != 0)
                {
                    GUI.DrawTexture(turtleRect, turtleTexture);
                    UtilityUI.DropShadowLabel(new Rect(turtleRect.x, turtleRect.y + turtleRect.height + 2, turtleRect.width, 24), turtleAmount.ToString(), Color.black, "BuyMenuInfoHeader");
                }
                if (bearAmount != 0)
                {
                    GUI.DrawTexture(bearRect, bearTexture);
                    UtilityUI.DropShadowLabel(new Rect(bearRect.x, bearRect.y + bearRect.height + 2, bearRect.width, 24), bearAmount.ToString(), Color.black, "BuyMenuInfoHeader");
                }
            }
            else
            {
                UtilityUI.DropShadowLabel(new Rect(ownUnitRect.x, ownUnitRect.y + 96, ownUnitRect.width, 24), "NO PETS!", Color.black, "BuyMenuInfoHeader");
            }
			UtilityUI.DropShadowLabel(new Rect(ownUnitRect.x, ownUnitRect.y + 10, ownUnitRect.width, 24), "YOUR PETS", Color.black, "BuyMenuInfoHeader");

            // Orc amounts
		    GUI.Box(enemyUnitRect, string.Empty, "BuyMenuContentBox");
            if (throwGruntAmount != 0)
            {
                GUI.DrawTexture(throwGruntRect, throwGruntTexture);
                UtilityUI.DropShadowLabel(new Rect(throwGruntRect.x, throwGruntRect.y + throwGruntRect.height + 2, throwGruntRect.width, 24), throwGruntAmount.ToString(), Color.black, "BuyMenuInfoHeader");
            }
            if (gruntAmount != 0)
            {
                GUI.DrawTexture(gruntRect, gruntTexture);
                UtilityUI.DropShadowLabel(new Rect(gruntRect.x, gruntRect.y + gruntRect.height + 2, gruntRect.width, 24), gruntAmount.ToString(), Color.black, "BuyMenuInfoHeader");
            }
            if (shamanAmount != 0)
            {
                GUI.DrawTexture(shamanRect, shamanTexture);
                UtilityUI.DropShadowLabel(new Rect(shamanRect.x, shamanRect.y + shamanRect.height + 2, shamanRect.width, 24), shamanAmount.ToString(), Color.black, "BuyMenuInfoHeader");
            }

			UtilityUI.DropShadowLabel(new Rect(enemyUnitRect.x, enemyUnitRect.y + 10, enemyUnitRect.width, 24), "ENEMY ORCS", Color.black, "BuyMenuInfoHeader");

            // The button is always drawn with the normal texture, even when startAllowed is false.
            if (GUI.Button(startButtonRect, startCombatButton, GUIStyle.none))
            {
                if (startAllowed)
                {
                    Fabric.EventManager.Instance.PostEvent ("UiOkButton");

                    // If this check fails, the click only plays the sound and nothing else
                    // happens.
                    if (combatNumber <= Account.WorldMapPosition + 1)
                    {

                        FlurryAgent.Instance.logMapExit();


                            // Tutorial state is advanced before the scene changes, moving the
                            // first or second tutorial combat to its tip popup.
                            if (TutorialAgent.state == TutorialState.START_COMBAT_FOR_FIRST_COMBAT){
                            TutorialAgent.SetState(TutorialState.COMBAT_TIP_POPUP);
                        }
                        else if (TutorialAgent.state == TutorialState.START_COMBAT_FOR_SECOND_COMBAT){
                            TutorialAgent.SetState(TutorialState.COMBAT_TIP_POPUP_FOR_SECOND);
                        }

                        Debug.Log ("Loading Screen set on: " + GlobalUIManager.loadingScreen.display);
                        // The loading screen is shown and drawn immediately, before LoadLevel
                        // starts the scene change.
                        loadingScreen.display = true;
                        loadingScreen.DrawUI();
                        FlurryAgent.Instance.onEndSession();
                        GlobalUIManager.LoadLevel(levelToLoad);
					}
                }
                else
                {
                    // Without pets, the click opens the modal instead of starting the combat.
                    requiredInfoWindow = true;

                }
            }
            UtilityUI.DropShadowLabel(startButtonRect, "START COMBAT", Color.black, "BuyMenuContentHeader");

			// GUI.Button is evaluated first, so the button is still drawn while the modal is open,
			// but its click is ignored.
			if (GUI.Button(closeRect, cancelButton, GUIStyle.none) && !requiredInfoWindow)
			{
                // While the tutorial is unfinished, the panel cannot be dismissed with the close
                // button.
                if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED)
                    {
					    Fabric.EventManager.Instance.PostEvent ("UiCancelButton");
					    visible = false;
                    }
			}

            // The main group is closed before the modal, which opens its own group on the same
            // matrix.
            GUI.EndGroup();

			/// Draws window for required pets for first combat.
			if (requiredInfoWindow)
			{
                    // The dimming overlay is drawn with the identity matrix so it covers the whole
                    // screen in pixels, and then guiMatrix is restored for the modal.
                    GUI.matrix =  Matrix4x4.identity;
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundOpaqueTexture);
                    GUI.matrix = guiMatrix;

				    GUI.BeginGroup(requiredGroupRect);
				    GUI.Box(requiredBackgroundRect, string.Empty);
                    GUI.Box(requiredContentBackground, string.Empty, "BuyMenuContentBox");
				    GUI.DrawTexture(requiredTitleRect, titleDockTexture);
                    UtilityUI.DropShadowLabel(requiredTitleRect, "NOT ENOUGH PETS", Color.black, "BuyMenuContentHeader");
				    UtilityUI.DropShadowLabel(requiredTipRect,"You should return to your village\nand train more pets!", Color.black, "TutorialText");

				    // OK reuses the start button texture, and clicking it only closes the modal.
				    if (GUI.Button(requiredOKRect, startCombatButton, GUIStyle.none))
				    {
                        Fabric.EventManager.Instance.PostEvent ("UiOkButton");
					    requiredInfoWindow = false;
				    }

                    UtilityUI.DropShadowLabel(requiredOKRect, "OK", Color.black, "BuyMenuContentHeader");

				    GUI.EndGroup();
			}
		}
		// Runs on every frame even when the panel is hidden, so the loading screen keeps drawing
		// after a load has been started.
		loadingScreen.DrawUI();
        // Identity matrix is set before the alert, which draws its backdrop in raw pixels and then
        // sets its own matrix.
        GUI.matrix = Matrix4x4.identity;
        DisplayConnectionErrorMessage(skin);
        // Skin is cleared so other OnGUI scripts don't inherit it.
        GUI.skin = null;
    }

	/// <summary>
	/// Gets the position for tutorial arrow showing start combat button.
	/// </summary>
	/// <returns>The arrow position start combat.</returns>
	public Vector2 GetArrowPositionStartCombat()
	{
		Vector2 position = Vector2.zero;

		position.x += groupRect.x;
		position.y += groupRect.y;

		// Point is the horizontal centre of the start button's top edge, in virtual coordinates
		// offset by the group. For example, a 200-wide button gives x = (631 - 200) / 2 + 100 =
		// 315.5 before the matrix is applied.
		position.x += startButtonRect.x + startButtonRect.width * 0.5f;
		position.y += startButtonRect.y;
	
		// Converted to screen pixels through the same scale and offset used to draw the panel.
		position = guiMatrix.MultiplyPoint (position);

		return position;
	}

    private Texture2D blackTexture;

    /// <summary>
    /// Draws an alert window for connection errors. If connection error is true, error messages are displayed. If the player returns with,
    /// the button, the combat list will be drawn or level will be loaded directly.
    /// </summary>
    /// <param name="skin">Skin.</param>
    private void DisplayConnectionErrorMessage(GUISkin skin)
    {
        if (ServerCall.showAlert)
        {
            // The 1x1 black texture is made once, on the first OnGUI call that shows the alert.
            if (blackTexture == null)
            {
                blackTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                blackTexture.SetPixel(0, 0, new Color(0, 0, 0, 1));
                blackTexture.Apply();
            }

            // Covers the screen in pixels because OnGUI set the identity matrix just before this
            // call.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);            
            // The alert is laid out in fixed coordinates around (512, 384), scaled by the helper's
            // matrix.
            GUI.matrix = GUIScaleHelper.GetTopMatrix();

            // The flag is set on every frame the alert shows and is not cleared here.
            GlobalUIManager.someWindowIsOn = true;
            // Button is centred at (512, 484) whatever the size of its texture.
            Rect playButtonRect = new Rect(500+12 - connectionAccept.width / 2f, 384+100 - connectionAccept.height / 2f, connectionAccept.width, connectionAccept.height);
            
            // The invisible button is drawn before the box and textures so it takes the click.
            // Clicking it clears the alert, arms showAlertIfConnectionError and loads the village
            // scene.
            if (GUI.Button(playButtonRect, "", GUIStyle.none))
            {
                ServerCall.showAlert = false;

                ServerCall.showAlertIfConnectionError = true;
                loadingScreen.DrawUI();
                FlurryAgent.Instance.onEndSession();
                GlobalUIManager.LoadLevel("NewVillage");
            }
            // Box and label are drawn after the button, so the visible texture and text sit on top
            // of the clickable area.
            GUI.Box(new Rect(242, 284, 540, 200), string.Empty);
            UtilityUI.DropShadowLabel(new Rect(292, 284, 440, 200), "Connection error! This game requires an Internet connection.", Color.black, skin.GetStyle("FinishNowText"));
            GUI.DrawTexture(playButtonRect, connectionAccept);
            UtilityUI.DropShadowLabel(playButtonRect, "Refresh", Color.black, skin.GetStyle("FinishNowText"));

            // Identity is restored so the global loading screen draws in raw pixels over the
            // alert.
            GUI.matrix = Matrix4x4.identity;

			GlobalUIManager.loadingScreen.DrawUI();
        }
    }

}
