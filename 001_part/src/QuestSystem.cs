/*
 * Runs a quest tracker and its on-screen list as a Unity component. Game events reported through
 * RegisterEvent and RegisterEventWithID add progress to the goals of active quests. A quest whose
 * goals are all met is marked ready and appended to finishedQuests, and the questStateChanged flag
 * is raised. The next Update then moves finished quests out of activeQuests, unlocks new quests
 * from the shared static allQuests catalogue and writes both lists to XML files. OnGUI draws
 * either a single list button or the full-screen list, laid out in 1024x768 units and scaled to
 * the screen, where finished quests pay out their rewards when collected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class QuestSystem : MonoBehaviour
{
    public Texture2D questTexture;

    public Texture2D exclamationMark;

    public Texture2D closeTexture;

    public Texture2D arrow;

    /// <summary>
    /// Resting spot of the pointer arrow in layout units. OnGUI may move it onto a collect button
    /// while the list is open, and Update puts it back under the list button while the list is
    /// closed.
    /// </summary>
    private Vector2 arrowLocation;

    /// <summary>
    /// Position actually drawn: arrowLocation plus a vertical bob that Update recomputes every
    /// frame.
    /// </summary>
    public Vector2 currentArrowLocation;

		public Texture2D upperDock;
		public Texture2D coinTexture;
		public Texture2D diamondTexture;
		public Texture2D experienceBarBackgroundTexture;

		public Texture2D levelIconTexture;

		public ProgressBar experienceProgressBar1;
		public ProgressBar experienceProgressBar2;

    public Vector2 questRowStartPosition;
    /// <summary>
    /// Dirty flag. Event handlers and the collect button raise it, and the next Update does the
    /// list bookkeeping, saving and recounting once, then clears it.
    /// </summary>
    private bool questStateChanged;

    /// <summary>
    /// Shared catalogue of every quest definition, filled by LoadQuestsStatic. CheckAvailableQuests
    /// adds these same objects to activeQuests, so progress written on an active quest also lands
    /// in the catalogue entry.
    /// </summary>
    public static List<Quest> allQuests = new List<Quest>();
    public List<Quest> activeQuests = new List<Quest>();
    public List<Quest> finishedQuests = new List<Quest>();

		/// <summary>
		/// Vertical scroll offset of the list content. It is kept between -maxScroll and 0, so
		/// dragging only ever moves the content upward from its starting place.
		/// </summary>
		private Vector2 contentLocation = Vector2.zero;

    public GameObject questCompletedWindow;

    // Window rect
    private Rect groupBox;
    private Rect questListButton;
    private Rect closeRect;

    public bool questListVisible;

		/// <summary>
		/// Defaults to true, so OnGUI draws nothing until other code clears it.
		/// </summary>
		public bool ultimateHide = true;

    public bool hideQuestSystem;

    public Texture2D questBGTextureDark;

    public Texture2D questBGTextureLight;

    public GUISkin skin;

    private Vector2 oldMouseLocation;

    private Vector2 currentMouseLocation;

    /// <summary>
    /// Largest allowed upward scroll in layout units, rebuilt by CalculateMaxScroll whenever the
    /// rows change.
    /// </summary>
    private float maxScroll = 20;

    /// <summary>
    /// Reference layout size. All rects are built in these units and mapped to the screen by
    /// scaleMatrix.
    /// </summary>
    private Vector2 resolution;

    public Color collectTextColor;

    public Color inprogressTextColor;

    /// <summary>
    /// Count of finished quests not yet collected. It drives the exclamation mark, and it also
    /// decides, together with the active count, whether the list button is shown.
    /// </summary>
    public int amountOfUncollected;

    public Matrix4x4 scaleMatrix;

    /// <summary>
    /// Guards LoadQuestsStatic so that the catalogue is fetched once per run.
    /// </summary>
    private static bool isDataLoaded = false;

    public static bool DataLoaded
    { 
        get 
        {
            return isDataLoaded;
        }
    }

    public static string hash;

    void Start()
    {
        resolution = new Vector2(1024f, 768f);
        // Both axes use the width ratio, so the layout scales uniformly and keeps its shape.
        // Example: a 2048-pixel-wide screen gives a factor of 2 on x and y, and the 768-unit
        // height then needs 1536 pixels.
        scaleMatrix = Matrix4x4.Scale(new Vector3(Screen.width / resolution.x, Screen.width / resolution.x, 1f));

        groupBox = new Rect(0f, 0f, resolution.x, resolution.y);
        questListButton = new Rect(questRowStartPosition.x, questRowStartPosition.y, 128, 128);
        // Places the arrow 32 units right of the button's left edge and 32 units below its bottom
        // edge.
        arrowLocation = new Vector2(questListButton.x + 32, questListButton.y + questListButton.height + 32);
        // Keeps the close button 20 units in from the right edge of the 1024-unit layout and 10
        // units from the top.
        closeRect = new Rect(resolution.x - 20 - closeTexture.width, 10f, closeTexture.width, closeTexture.height);

				experienceProgressBar1 = new ProgressBar();
				experienceProgressBar1.fillColor = new Color(240f / 255f, 30f / 255f, 131f / 255f, 1f);
				experienceProgressBar1.drawBackground = false;
				experienceProgressBar1.display = true;
				experienceProgressBar1.maxValue = 100f;
				// The first bar stands for the current level and is always shown full. OnGUI sets
				// it to 100 again before each draw.
				experienceProgressBar1.currentValue = 100f;
				
				experienceProgressBar2 = new ProgressBar();
				experienceProgressBar2.fillColor = new Color(240f / 255f, 30f / 255f, 131f / 255f, 1f);
				experienceProgressBar2.drawBackground = false;
				experienceProgressBar2.display = true;
				experienceProgressBar2.maxValue = 100f;
				// The second bar holds the percentage toward the next level. OnGUI fills it in
				// only when that can be computed.
				experienceProgressBar2.currentValue = 0;

				
        QuestComInterface.Initialize(this);

        // Saved lists must be loaded before CheckAvailableQuests. That check compares ids against
        // activeQuests and finishedQuests, so loading later would add quests the player already
        // has. If allQuests is empty at this point, no quest is added.
        LoadQuests();
        LoadLists();
        CheckAvailableQuests();

        // Counts finished quests whose rewards have not been collected. Update and the BATTLE_WON
        // handling repeat the same count after each change.
        amountOfUncollected = 0;

        foreach ( Quest quest in finishedQuests )
        {
            if (!quest.collected)
            {
                amountOfUncollected++;
            }
        }

        CalculateMaxScroll();
    }

    /// <summary>
    /// Must run after every change to either list, because the height of the scrollable content
    /// depends on how many rows they produce.
    /// </summary>
    private void CalculateMaxScroll()
	{
		maxScroll = 20;
		foreach(Quest q in finishedQuests)
		{
			if(!q.collected)
				maxScroll += 200f;
		}

		// Each list row is 200 units tall. This sums one row per uncollected finished quest plus
		// one per active quest after the first, then removes the starting 20. Example: two
		// uncollected and three active gives 20 + 400 + 400 - 20 = 800. With no active quests the
		// term is -200; a result below zero is taken as zero, so the list cannot be pushed down.
		maxScroll += (activeQuests.Count-1)*200f - 20;
		if(maxScroll < 0)
			maxScroll = 0;
	}
		
	
    private void LoadQuests()
    {
    }

    /// <summary>
    /// Fetches the quest catalogue from the "quests" XML source once. Later calls return without
    /// reloading, even if the catalogue was reset in the meantime.
    /// </summary>
    public static void LoadQuestsStatic()
    {
        if (!isDataLoaded)
        {
            allQuests = FetchXML.Fetch<List<Quest>>("quests");

            isDataLoaded = true;
        }
    }

    private void LoadLists()        // Load quests from serialized XML
    {
        string path = Application.persistentDataPath + "/questProgressActive.xml";

        // An existing save file replaces the list in memory. Without one, the current list is
        // written out, which creates the file for later loads.
        if (SaveHandler.FileExists(path))
        {
            activeQuests = SaveHandler.ReadFromFile<List<Quest>>(path);
        }
        else
        {
            if (activeQuests != null)
                SaveHandler.WriteToFile(activeQuests, path);
        }

        path = Application.persistentDataPath + "/questProgressFinished.xml";

        if (SaveHandler.FileExists(path))
        {
            finishedQuests = SaveHandler.ReadFromFile<List<Quest>>(path);
        }
        else
        {
            if (finishedQuests != null)
            {
                SaveHandler.WriteToFile(finishedQuests, path);
            }
        }
    }

    /// <summary>
    /// Overwrites both save files with the current lists. A null list leaves its file as it was.
    /// </summary>
    private void SaveQuestProgress()
    {
        string path = Application.persistentDataPath + "/questProgressActive.xml";

        if (activeQuests != null)
        {
            SaveHandler.WriteToFile(activeQuests, path);
        }

        path = Application.persistentDataPath + "/questProgressFinished.xml";

        if (finishedQuests != null)
        {
            SaveHandler.WriteToFile(finishedQuests, path);
        }
    }

    /// <summary>
    /// The progress kept in the shared catalogue objects is cleared too, so that the quests can
    /// complete again. They become available again only on the next CheckAvailableQuests.
    /// </summary>
    public void ResetQuestProgress()
    {
        // The lists are emptied in place rather than replaced, so any other references to them see
        // the reset.
        activeQuests.Clear();
        finishedQuests.Clear();

        foreach (Quest quest in allQuests)
        {
            quest.ready = quest.collected = false;
            foreach (QuestGoal goal in quest.goals) goal.tracking = 0;
        }

        // Writes the now-empty lists, so the next LoadLists also starts with no progress.
        SaveQuestProgress();
    }

    void Update()
    {
        if (questStateChanged)      // Something happend in activeQuests -ListS
        {
            // Order matters here. Finished quests leave activeQuests first. CheckAvailableQuests
            // then sees them in finishedQuests, which unlocks quests that require them and stops
            // them from being re-added. Saving last stores the settled state.
            ManageLists();
            CheckAvailableQuests();
            SaveQuestProgress();

            amountOfUncollected = 0;

            foreach (Quest quest in finishedQuests)
            {
                if (!quest.collected)
                {
                    amountOfUncollected++;
                }
            }

            CalculateMaxScroll();
            questStateChanged = false;
        }

        if (questListVisible)
        {
            // On the press frame both positions are set to the same point, so the first drag delta
            // is zero and the content does not jump.
            if (Input.GetButtonDown("Fire1"))
            {
                currentMouseLocation = Input.mousePosition;
                oldMouseLocation = Input.mousePosition;
            }
			
            if (Input.GetButton("Fire1"))
            {
                oldMouseLocation = currentMouseLocation;
                currentMouseLocation = Input.mousePosition;

                // Input.mousePosition grows upward while GUI y grows downward. Dragging the
                // pointer up by 10 pixels gives a delta of 10 and lowers contentLocation.y by 10,
                // which moves the rows up. The delta is in screen pixels and is not scaled to
                // layout units.
                contentLocation.y -= (currentMouseLocation.y - oldMouseLocation.y);

                if (contentLocation.y > 0) // Max scroll
                {
                    contentLocation.y = 0;
                }

                if (contentLocation.y < -maxScroll)
                {
                    contentLocation.y = -maxScroll;
                }
            }
        }
        else
        {
            // The arrow is reset only while the list is closed, so a position chosen inside the
            // open list stays until the list closes.
            arrowLocation = new Vector2(questListButton.x + 32, questListButton.y + questListButton.height + 32);
        }
        
        // A sine bob of 32 units either way, with a period of about 2.1 seconds (2π/3).
        currentArrowLocation = arrowLocation + new Vector2(0, 32f * Mathf.Sin(Time.time*3f));

    }

    /// <summary>
    /// Adds amount to every goal of every active quest that listens for gameEvent. A single event
    /// can therefore advance several goals and complete several quests in one call.
    /// </summary>
    public void RegisterEvent(QuestComInterface.GameEvent gameEvent, int amount)
    {
        foreach (Quest quest in activeQuests)
        {
            foreach (QuestGoal goal in quest.goals)
            {
                if (goal.gameEvent == gameEvent)
                {
                    goal.tracking += amount;

                    // For these events the amount is taken as the current total rather than an
                    // increment, so the tracking value is overwritten. Example: reporting
                    // ARMY_SIZE with amount 7 sets tracking to 7 whatever it held before.
                    if (goal.gameEvent == QuestComInterface.GameEvent.BATTLE_WON
                        || goal.gameEvent == QuestComInterface.GameEvent.LEVEL_GAINED
                        || goal.gameEvent == QuestComInterface.GameEvent.PRODUCTION_RATE
                        || goal.gameEvent == QuestComInterface.GameEvent.TOTAL_CURRENCY
                        || goal.gameEvent == QuestComInterface.GameEvent.ARMY_SIZE)
                    {
                        Debug.Log(">>>>>>>>>>>>>>> GAME EVENT: " + gameEvent.ToString());
                        Debug.Log(">>>>>>>>>>>>>>> AMOUNT: " + amount);

                        goal.tracking = amount;
                    }

                    // Clamps progress to the goal. Example: amount 5, tracking 4 and an increment
                    // of 3 give 7, which is stored as 5.
                    if (goal.tracking > goal.amount)
                    {
                       goal.tracking = goal.amount;
                        
                    }

                    // The ready check keeps a quest from being appended to finishedQuests twice
                    // when later events hit it again. The quest stays in activeQuests until
                    // ManageLists removes it.
                    if (!quest.ready && IsQuestCompleted(quest))
                    {
                        Debug.Log(">>>>>>> QUEST COMPLETED - GameEvent: " + gameEvent.ToString() + " Amount: " + amount);

                        quest.ready = true;

                    	Fabric.EventManager.Instance.PostEvent("UiQuitGameButton");

                        questStateChanged = true;

                        finishedQuests.Add(quest);
                    }
                }
            }
        }

        // A won battle settles the lists and saves at once, instead of waiting for the next Update
        // to see the flag.
        if (gameEvent == QuestComInterface.GameEvent.BATTLE_WON)
        {
            Debug.Log(">>>>>>>>>> SAVING BATTLE WON STATE");

            ManageLists();
            CheckAvailableQuests();
            SaveQuestProgress();

            amountOfUncollected = 0;

            foreach (Quest quest in finishedQuests)
            {
                if (!quest.collected)
                {
                    amountOfUncollected++;
                }
            }

            CalculateMaxScroll();
            questStateChanged = false;
        }

        // Raised on every call, even when no goal matched. The next Update therefore always
        // repeats the bookkeeping and saving.
        questStateChanged = true;
    }

    /// <summary>
    /// Same as RegisterEvent, but a goal matches only when both its event and its id are equal to
    /// the arguments, and UNIT_AMOUNT is the one event whose amount overwrites the tracking value.
    /// </summary>
    public void RegisterEventWithID(QuestComInterface.GameEvent gameEvent, int id, int amount)
    {
        foreach (Quest quest in activeQuests)
        {
            foreach (QuestGoal goal in quest.goals)
            {
                if (goal.gameEvent == gameEvent && goal.id == id)
                {
                    goal.tracking += amount;

                    if (goal.gameEvent == QuestComInterface.GameEvent.UNIT_AMOUNT)
                    {
                        goal.tracking = amount;
                    }

                    if (goal.tracking > goal.amount)
                    {
                        goal.tracking = goal.amount;
                    }

                    if (!quest.ready && IsQuestCompleted(quest))
                    {
                        quest.ready = true;
                    	Fabric.EventManager.Instance.PostEvent("UiQuitGameButton");

                        finishedQuests.Add(quest);
                    }
                }
            }
        }

        if (gameEvent == QuestComInterface.GameEvent.BATTLE_WON)
        {
            Debug.Log(">>>>>>>>>> SAVING BATTLE WON STATE");

            ManageLists();
            CheckAvailableQuests();
            SaveQuestProgress();

            amountOfUncollected = 0;

            foreach (Quest quest in finishedQuests)
            {
                if (!quest.collected)
                {
                    amountOfUncollected++;
                }
            }

            CalculateMaxScroll();
            questStateChanged = false;
        }

        questStateChanged = true;
    }

    /// <summary>
    /// Returns true only when every goal has reached its amount. A quest with no goals counts as
    /// completed.
    /// </summary>
    private bool IsQuestCompleted(Quest quest)
    {
        bool completed = true;

        foreach (QuestGoal goal in quest.goals)
        {
            if (goal.tracking < goal.amount)
            {
                completed = false;
            }
        }

        return completed;
    }

    /// <summary>
    /// Returns after the first goal, so the text shows only that goal's "tracking / amount". "Not
    /// define" is returned when the quest has no goals.
    /// </summary>
    private string QuestProgressString(Quest quest)
    {
        foreach (QuestGoal goal in quest.goals)
        {
            return goal.tracking + " / " + goal.amount;          
        }

        return "Not define";
    }

    /// <summary>
    /// Iterates finishedQuests and removes from activeQuests. The list being changed is never the
    /// one being enumerated, so no enumeration error occurs.
    /// </summary>
    private void ManageLists()
	{
	    foreach (Quest quest in finishedQuests)
	    {
	        if (activeQuests.Contains(quest))
	        {
	            activeQuests.Remove(quest);
	        }
	    }
	}
	
	/// <summary>
	/// A catalogue quest becomes active only if it passes all its requirements and its id appears
	/// in neither activeQuests nor finishedQuests. Ids are compared because the loaded lists hold
	/// deserialized copies rather than the catalogue objects themselves.
	/// </summary>
	public void CheckAvailableQuests()
    {
	    foreach(Quest quest in allQuests)
	    {
            bool questAvailable = true;

            // Requirements

            foreach (QuestRequirement requirement in quest.requirements)
            {
                switch (requirement.requirementType)
                {
                    case QuestRequirement.RequirementType.LEVEL_REACHED:
                        // Compared against the current Account.PlayerLevel, so a quest locked here
                        // can unlock on a later call once the level rises.
                        if(Account.PlayerLevel < requirement.level)
                        {
                            questAvailable = false;
                        }
                        break;

                    case QuestRequirement.RequirementType.QUEST_COMPLETED:
                        // Met when any finished quest has the required id, whether or not its
                        // reward was collected.
                        bool questFound = false;

                        foreach (Quest q in finishedQuests)
                        {
                            if (q.id == requirement.id)
                            {
                                questFound = true;
                            }
                        }

                        if (!questFound)
                        {
                            questAvailable = false;
                        }

                        break;
                }
            }

	        foreach (Quest q in activeQuests)
	        {
	            if (q.id == quest.id)
	            {
	                questAvailable = false;
	            }
	        }

            foreach (Quest q in finishedQuests)
            {
                if (q.id == quest.id)
                {
                    questAvailable = false;
                }
            }

            if(questAvailable)
            {
                activeQuests.Add(quest);

                // Copies the reward amounts onto the quest's display fields, which the list rows
                // read. If a quest has two rewards of one type, the last one wins. UNIT rewards
                // are not copied.
                foreach(QuestReward qr in quest.rewards)
                {
                    switch (qr.rewardType)
                    {
                        case QuestReward.RewardType.CURRENCY:
                            quest.currency = qr.amount;
                            break;

                        case QuestReward.RewardType.EXPERIENCE:
                            quest.experience = qr.amount;
                            break;

                        case QuestReward.RewardType.PREMIUM:
                            quest.premium = qr.amount;
                            Debug.Log("PREMIUM ADDED TO QUESTSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSS!!!!!!!!!!!");
                            break;
                    }
                }
            }
		}

        // Saves even when nothing was added, so both files are rewritten on every call.
        SaveQuestProgress();
    }
		
	void OnGUI()
	{	
		// Either hide flag skips all drawing, and with it the list button and the close button.
		if (ultimateHide)
            return;

        if (hideQuestSystem)
            return;

		GUI.skin = skin;

        if (questListVisible)
        {
			// Drawn before the scale matrix is set, so the backdrop covers the real screen size
			// rather than the scaled layout.
			GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, "QuestScreenBackground");

			GUI.matrix = scaleMatrix;
			GUI.BeginGroup(groupBox, string.Empty);

			

			GUI.DrawTexture(new Rect(0f, -65f, groupBox.width, 170f), upperDock);

			GUI.Box(new Rect((resolution.x - 600f) / 2f, 10f, 600f, 90f), string.Empty, "TitleBox");
            UtilityUI.DropShadowLabel(new Rect((resolution.x - 600f) / 2f, 10f, 600f, 90f), "GOALS & REWARDS", Color.black, "QuestMainHeader");

            // Content area inset 20 units from the sides and starting at 104. Every row below is
            // offset by contentLocation.y inside this group, which clips whatever scrolls past its
            // edges.
            GUI.BeginGroup(new Rect(20f, 104f, resolution.x - 40f, resolution.y - 104f), string.Empty);

						GUI.DrawTexture(new Rect(46, 36+contentLocation.y, experienceBarBackgroundTexture.width, experienceBarBackgroundTexture.height), experienceBarBackgroundTexture);

						// The level strip shows the current level plus the next one below level 18
						// and the one after that below level 17. At level 17 two segments appear,
						// and from level 18 only one.
						if(Account.PlayerLevel < 18)
							GUI.DrawTexture(new Rect(experienceBarBackgroundTexture.width+86, 36+contentLocation.y, experienceBarBackgroundTexture.width, experienceBarBackgroundTexture.height), experienceBarBackgroundTexture);
						if(Account.PlayerLevel < 17)
							GUI.DrawTexture(new Rect(experienceBarBackgroundTexture.width+experienceBarBackgroundTexture.width+136, 36+contentLocation.y, experienceBarBackgroundTexture.width, experienceBarBackgroundTexture.height), experienceBarBackgroundTexture);

						// Progress bars

						experienceProgressBar1.area = new Rect(95, 53+contentLocation.y, 160, 27);
						experienceProgressBar1.currentValue = 100f;
						experienceProgressBar1.Draw();

            int levelIconSize = 120;

            if (Account.PlayerLevel < 18)
            {
                PlayerLevelInformation curLevel = PlayerLevels.GetLevelInformation(Account.PlayerLevel);
                PlayerLevelInformation nextLevel = PlayerLevels.GetLevelInformation(Account.PlayerLevel + 1);

                // Skipped when the current level's required experience is 0 or its information is
                // missing, which leaves the second bar undrawn.
                if (curLevel != null && curLevel.requiredExperience > 0)
                {
                    int expDifference = Account.PlayerExperience - curLevel.requiredExperience;
                    int reqExpDifference = nextLevel.requiredExperience - curLevel.requiredExperience;
                    // Integer percentage within the current level. Example: current level needs
                    // 100, next needs 300 and the player has 200, so 100 × 100 / 200 = 50.
                    int perc = (100 * expDifference) / reqExpDifference;
                    experienceProgressBar2.area = new Rect(95 + experienceBarBackgroundTexture.width, contentLocation.y + 53, 200, 27);
                    experienceProgressBar2.currentValue = perc;
                    experienceProgressBar2.Draw();
                }
            }

						// Level icons

            GUI.Box(new Rect(46 + experienceBarBackgroundTexture.width - levelIconSize / 2, 36+contentLocation.y + (32f - levelIconSize/2), levelIconSize, levelIconSize), string.Empty, "QuestRewardBox");

						if(Account.PlayerLevel < 18)
                            GUI.Box(new Rect(96 + experienceBarBackgroundTexture.width * 2 - levelIconSize / 2, 36 + contentLocation.y + (32f - levelIconSize / 2), levelIconSize, levelIconSize), string.Empty, "QuestRewardBox");
						if(Account.PlayerLevel < 17)
                            GUI.Box(new Rect(146 + experienceBarBackgroundTexture.width * 3 - levelIconSize / 2, 36 + contentLocation.y + (32f - levelIconSize / 2), levelIconSize, levelIconSize), string.Empty, "QuestRewardBox");

						// Level icons

                        GUI.DrawTexture(new Rect(2, 20+contentLocation.y - 12, levelIconTexture.width * 1.3f, levelIconTexture.height * 1.3f), levelIconTexture);

						UtilityUI.DropShadowLabel(new Rect(46+experienceBarBackgroundTexture.width - 50, 36+contentLocation.y + 95, 120, 40), "Lvl "+Account.PlayerLevel, Color.black, "QuestHeaderText");

						UtilityUI.DropShadowLabel(new Rect(5, contentLocation.y + 5, 110, 120), Account.PlayerLevel.ToString(), Color.black, "PlayerLevel");

						List<BuildingAmount> listOfBuildings = PlayerLevels.GetLevelUpBuildings(Account.PlayerLevel);
						
            // Every building of a level is drawn into the same rect, so each icon covers the one
            // before it.
            foreach (BuildingAmount b in listOfBuildings)
            {
                GUI.DrawTexture(new Rect(46 + experienceBarBackgroundTexture.width - levelIconSize / 2, 36 + contentLocation.y + 30f - levelIconSize / 2, levelIconSize, levelIconSize), VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(b.buildingType, b.buildingID)));
            }

						if(Account.PlayerLevel < 18)
						{
							UtilityUI.DropShadowLabel(new Rect(96+experienceBarBackgroundTexture.width*2 - 50, 36+contentLocation.y + 95, 120, 40), "Lvl "+(Account.PlayerLevel+1), Color.black, "QuestHeaderText");

							listOfBuildings = PlayerLevels.GetLevelUpBuildings(Account.PlayerLevel+1);

                            foreach (BuildingAmount b in listOfBuildings)
                            {
                                GUI.DrawTexture(new Rect(96 + experienceBarBackgroundTexture.width * 2 - levelIconSize / 2, 36 + contentLocation.y + 30f - levelIconSize / 2, levelIconSize, levelIconSize), VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(b.buildingType, b.buildingID)));
                            }
						}
						
						if(Account.PlayerLevel < 17)
						{
							UtilityUI.DropShadowLabel(new Rect(146+experienceBarBackgroundTexture.width*3 - 50, 36+contentLocation.y + 95, 120, 40), "Lvl "+(Account.PlayerLevel+2), Color.black, "QuestHeaderText");

							listOfBuildings = PlayerLevels.GetLevelUpBuildings(Account.PlayerLevel+2);

                            foreach (BuildingAmount b in listOfBuildings)
                            {
                                GUI.DrawTexture(new Rect(146 + experienceBarBackgroundTexture.width * 3 - levelIconSize / 2, 36 + contentLocation.y + 30f - levelIconSize / 2, levelIconSize, levelIconSize), VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(b.buildingType, b.buildingID)));
                            }
						}

						// Counts drawn rows across both loops. It continues from the collectable
						// rows into the in-progress rows, so the two sets stack without overlap at
						// a 200-unit pitch.
						int rowIndex = 0;
						int startY = 25; // Vertical

            // Completed quests

            for (int i = 0; i < finishedQuests.Count; i++)
            {
                if (!finishedQuests[i].collected)
                {
                    // The 20 extra makes the collectable rows start 20 lower than the in-progress
                    // rows. Both use a 200-unit pitch, counted by rowIndex.
                    Rect box = new Rect(0, startY + 20 + 148 + contentLocation.y + rowIndex * 200, resolution.x - 40, 180);
                    Rect btn = new Rect(box.x + box.width - 250f - 8 - 8, box.y + box.height - 70f - 8, 250, 70);
                    Rect title = new Rect(box.x + 25f, box.y + 25f, box.width - 250f - 8f - 35f, box.height - 50f);
                    Rect rewards = new Rect(box.x + box.width - 250f - 8f, box.y + 25f, 234f, box.height - 50f);

                    Rect iconRect = new Rect(rewards.x + 30f, rewards.y - 10f + 25f, 48f, 48f);
                    Rect labelRect = new Rect(rewards.x + 20f + 48f + 20f, rewards.y - 10f + 8f + 25f, 128f, 32f);

                    Rect header = new Rect(title.x + 10, title.y + 10, title.width - 20, 32);
                    Rect desc = new Rect(title.x + 10, title.y + 52, title.width - 20, title.height - 57);
                    GUI.Box(box, string.Empty, "QuestItemBackground");
                    GUI.Box(title, string.Empty, "BuyMenuContentBox");
                    UtilityUI.DropShadowLabel(header, finishedQuests[i].questHeader, Color.black, "QuestHeaderText");
                    UtilityUI.DropShadowLabel(desc, finishedQuests[i].questText, Color.black, "QuestDescriptionText");
                    GUI.Box(rewards, string.Empty, "BuyMenuContentBox");

                    // A quest with any premium amount shows only the diamond and that amount.
                    // Otherwise it shows the coin and the currency amount, which may be 0.
                    if (finishedQuests[i].premium > 0)
                    {
                        GUI.DrawTexture(iconRect, diamondTexture);
											UtilityUI.DropShadowLabel(labelRect, string.Empty + finishedQuests[i].premium.ToString(), Color.black, "YouWinText");
                    }
                    else
                    {
                        GUI.DrawTexture(iconRect, coinTexture);
											UtilityUI.DropShadowLabel(labelRect, string.Empty + finishedQuests[i].currency.ToString(), Color.black, "YouWinText");
                    }

                    // Raising questStateChanged makes the next Update save the collected flag,
                    // recount amountOfUncollected and shrink maxScroll.
                    if (GUI.Button(btn, string.Empty, "QuestCollectButton"))
                    {
                        Debug.Log("Some button pressed #2");

                        questStateChanged = true;

                        if (!finishedQuests[i].collected)
                        {
                            // Pays out every reward in the list, including several of the same
                            // type. The display fields set by CheckAvailableQuests are not used
                            // here.
                            foreach (QuestReward qr in finishedQuests[i].rewards)
                            {
                                switch (qr.rewardType)
                                {
                                    case QuestReward.RewardType.CURRENCY:
                                        Account.AddResource(ResourceReward.ResourceType.Currency, qr.amount);
                                        break;

                                    case QuestReward.RewardType.PREMIUM:
                                        Account.AddResource(ResourceReward.ResourceType.Premium, qr.amount);
                                        break;

                                    case QuestReward.RewardType.EXPERIENCE:
                                        Account.AddPlayerExperience(qr.amount);
                                        break;

                                    case QuestReward.RewardType.UNIT:
                                        PlayerArmyInformation.AddUnits(qr.id, 0, qr.amount);
                                        break;
                                }
                            }

                            finishedQuests[i].collected = true;

                        	Fabric.EventManager.Instance.PostEvent("BuildItemCollected");

														// Scroll resets to the top because the collected row
														// vanishes and the content height shrinks.
														contentLocation = Vector2.zero;

														// For the quest with id 5, collecting also closes
														// the list, frees the shared window flag and stores
														// a tutorial flag.
														if(finishedQuests[i].id == 5)
														{
															questListVisible = false;
															GlobalUIManager.someWindowIsOn = false;
															TutorialAgent.save.tutorialFinishedQuestFinished = true;
															TutorialAgent.Save();
														}
                        }
                    }

                    // While that quest's row is on screen, the arrow is moved to sit under its
                    // collect button. Update leaves it there until the list closes.
                    if (finishedQuests[i].id == 5)
                    {
                        arrowLocation = new Vector2(btn.x + btn.width * (0.5f) - 32, btn.y + btn.height + 32 - 10);
                    }

                    GUI.contentColor = collectTextColor;
                    UtilityUI.DropShadowLabel(btn, "COLLECT", new Color(234f/255f, 165f/255f, 37f/255f, 1f), "BuyMenuContentHeader");
                    GUI.contentColor = Color.white;
                    rowIndex++;
                }
            }

            // In-progress quests
		for(int i = 0; i < activeQuests.Count; i++)
		{
            // Example: with one collectable row, the first in-progress row has rowIndex 1, giving
            // y = 25 + 148 + 200 = 373 plus the scroll offset, while the collectable row sits at
            // 193.
            Rect box = new Rect(0, startY + 148 + contentLocation.y + rowIndex * 200, resolution.x-40, 180);
            Rect btn = new Rect(box.x + box.width - 250f - 8 - 8, box.y + box.height - 70f - 8 - 20, 270, 70);
						Rect btn2 = new Rect(box.x + box.width - 250f - 8 - 8, box.y + box.height - 70f - 8 + 3, 270, 70);
            Rect title = new Rect(box.x + 25f, box.y + 25f, box.width - 250f - 8f - 35f, box.height - 50f);
            Rect rewards = new Rect(box.x + box.width - 250f - 8f, box.y + 25f, 234f, 70);
Rect rewards2 = new Rect(box.x + box.width - 250f - 8f, box.y + 25f + 70+5, 234f, 70-15);

            Rect iconRect = new Rect(rewards.x + 30f, rewards.y - 10f + 25f, 48f, 48f);
            Rect labelRect = new Rect(rewards.x + 20f + 48f + 20f, rewards.y - 10f + 8f + 25f, 128f, 32f);

            Rect header = new Rect(title.x + 10, title.y + 10, title.width - 20, 32);
            Rect desc = new Rect(title.x + 10, title.y + 52, title.width - 20, title.height - 57);
            GUI.Box(box, string.Empty, "QuestItemBackground");
            GUI.Box(title, string.Empty, "BuyMenuContentBox");
            UtilityUI.DropShadowLabel(header, activeQuests[i].questHeader, Color.black, "QuestHeaderText");
            UtilityUI.DropShadowLabel(desc, activeQuests[i].questText, Color.black, "QuestDescriptionText");
            GUI.Box(rewards, string.Empty, "BuyMenuContentBox");
						GUI.Box(rewards2, string.Empty, "BuyMenuContentBox");
						
						if(activeQuests[i].premium > 0)
						{
							GUI.DrawTexture(iconRect, diamondTexture);
							UtilityUI.DropShadowLabel(labelRect, string.Empty + activeQuests[i].premium.ToString(), Color.black, "YouWinText");
						}
						else
						{
							GUI.DrawTexture(iconRect, coinTexture);
							UtilityUI.DropShadowLabel(labelRect, string.Empty + activeQuests[i].currency.ToString(), Color.black, "YouWinText");
						}
            
						// In-progress rows have no button, only a label and the first goal's
						// progress text.
						UtilityUI.DropShadowLabel(btn, "PROGRESS", Color.black, "ActionTileText");
						UtilityUI.DropShadowLabel(btn2, QuestProgressString(activeQuests[i]), Color.black, "ActionTileText");
            GUI.contentColor = Color.white;

            rowIndex++;
		}

        // The arrow is drawn inside the content group, so it scrolls with the rows.
        if (TutorialAgent.state == TutorialState.CONTINUE_YOUR_LIFE_POPUP)
        {
            GUI.DrawTexture(new Rect(currentArrowLocation.x, currentArrowLocation.y, 64, 64), arrow);
        }

			GUI.EndGroup();

			GUI.EndGroup();

           
            // The close button lies outside both groups but still under scaleMatrix, so closeRect
            // is in layout units.
            if (GUI.Button(closeRect, closeTexture, GUIStyle.none))
            {
            	Fabric.EventManager.Instance.PostEvent("UiCancelButton");

                questListVisible = false;

                contentLocation = Vector2.zero;

                // Closing the list also triggers an immediate server sync and frees the shared
                // window flag.
                ServerCall.SyncServerNow();

                GlobalUIManager.someWindowIsOn = false;
            }


            // Set on every frame the list is open, which keeps the camera disabled for as long as
            // the list is shown.
            GlobalUIManager.camera.cameraActive = false;

        	GUI.matrix = Matrix4x4.identity;
        }
        else
        {
			GUI.matrix = scaleMatrix;

            // The list button appears only in these two tutorial states, and only when there is
            // something to show, no other window is open and village edit mode is off.
            if (TutorialAgent.state == TutorialState.TUTORIAL_FINISHED || TutorialAgent.state == TutorialState.CONTINUE_YOUR_LIFE_POPUP)
            {
				        if (amountOfUncollected + activeQuests.Count > 0 && GlobalUIManager.AreWindowsClosed() && !GlobalUIManager.microVillageUI.editMode)
				        {
				            if (GUI.Button(questListButton, string.Empty, GUIStyle.none))
				            {
												Debug.Log("Some button pressed");

												if(!TutorialAgent.isVisible)
												{
													if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED || TutorialAgent.state == TutorialState.CONTINUE_YOUR_LIFE_POPUP)
													{
														Fabric.EventManager.Instance.PostEvent("UiOkButton");

		                        questListVisible = true;

		                        GlobalUIManager.someWindowIsOn = true;
													}
												}
															
				            }

				            // The exclamation mark hugs the bottom-right corner of the button. The
				            // bobbing arrow is drawn only while something is waiting to be
				            // collected.
				            if (amountOfUncollected > 0)
				            {
				                GUI.DrawTexture(new Rect(questListButton.x + questListButton.width - exclamationMark.width, questListButton.y + questListButton.height - exclamationMark.height, exclamationMark.width, exclamationMark.height), exclamationMark);
				                GUI.DrawTexture(new Rect(currentArrowLocation.x, currentArrowLocation.y, 64, 64), arrow);
				            }
				        }
                
            }

            GUI.matrix = Matrix4x4.identity;
        }
        GUI.skin = null;
    }

    /// <summary>
    /// Hit-tests the pointer against the list button without going through OnGUI. Mouse y is
    /// flipped first because Input measures from the bottom while GUI rects measure from the top,
    /// and the point is then transformed by the matrix from GUIScaleHelper before the test, since
    /// questListButton is in layout units.
    /// </summary>
    public bool QuestListButtonPressed()
    {
        Vector3 buttonPress = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
        buttonPress = GUIScaleHelper.GetScaleMatrix().MultiplyPoint(buttonPress);

        if (questListButton.Contains(buttonPress))
        {
            return true;
        }

        return false;
    }
}
