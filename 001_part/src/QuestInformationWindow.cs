/*
 * Draws a fixed 600x320 panel, centred on screen, that describes a quest. It shows the quest text,
 * then one progress line per goal in the form tracking/amount, then a CLOSE button. The public
 * display flag controls whether anything is drawn, and nothing is drawn while quest is null.
 * Update clears the flag once the quest reports ready, and CLOSE clears it after posting a cancel
 * sound event. The component is never destroyed here, so setting display to true again shows the
 * panel again.
 */
using UnityEngine;

public class QuestInformationWindow : MonoBehaviour 
{
	public Quest 		quest;
	public bool 		display = false;
	public GUISkin 		skin;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		// This closes an open panel with no user action as soon as the quest becomes ready.
		if (quest != null && quest.ready)
		{
			display = false;
		}
	}
	
	void OnGUI () 
	{
		if (quest != null && display)
		{
			// The box style is read from the skin active before the custom skin is assigned on the
			// next line. So the panel background comes from that earlier skin.
			GUI.BeginGroup(new Rect(((Screen.width - 600) / 2), ((Screen.height - 320) / 2), 600, 320), GUI.skin.box);
			GUI.skin = skin;
			
			UtilityUI.DropShadowLabel(new Rect(40, 40, 520, 40), quest.questText, Color.black, "QuestText");
			// Each goal row is 30 pixels high, and rows start at y=140 inside the group with a
			// 40-pixel step. For example, goal index 2 is drawn at y=140+2*40=220.
			for (int i=0; i<quest.goals.Count; i++)
			{
				// A goal whose event has no case below draws nothing. Its index still advances the
				// row position, so a blank gap is left.
				switch (quest.goals[i].gameEvent)
				{
					case QuestComInterface.GameEvent.CURRENCY_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Produce " + quest.goals[i].amount + " food                       " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					case QuestComInterface.GameEvent.EXPERIENCE_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Gain " + quest.goals[i].amount + " experience                        " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					case QuestComInterface.GameEvent.PREMIUM_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Gain " + quest.goals[i].amount + " diamond                           "+ quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					case QuestComInterface.GameEvent.IRON_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Produce " + quest.goals[i].amount + " iron                           "+ quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					case QuestComInterface.GameEvent.WOOD_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Produce " + quest.goals[i].amount + " wood                           " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					case QuestComInterface.GameEvent.LEVEL_GAINED:
						UtilityUI.DropShadowLabel(new Rect(40, 140+(i*40), 520, 30), "Reach level " + quest.goals[i].amount + "                            " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					 case QuestComInterface.GameEvent.RESOURCEBUILDING_READY:
						// The building name is looked up by the goal id, and a plain "s" is
						// appended to make the plural.
						UtilityUI.DropShadowLabel(new Rect(40, 140 + (i * 40), 520, 30), "Build " + quest.goals[i].amount + " " + ResourceBuildings.GetBuildingInformation(quest.goals[i].id).displayName + "s                 " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					 case QuestComInterface.GameEvent.UNITBUILDING_READY:
						UtilityUI.DropShadowLabel(new Rect(40, 140 + (i * 40), 520, 30), "Build " + quest.goals[i].amount + " " + UnitBuildings.GetBuildingInformation(quest.goals[i].id).displayName + "s                 " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
					 case QuestComInterface.GameEvent.UNIT_COLLECTED:
						UtilityUI.DropShadowLabel(new Rect(40, 140 + (i * 40), 520, 30), "Build " + quest.goals[i].amount + " " + CombatUnitInformations.GetUnitInformation(quest.goals[i].id).displayName + "s                 " + quest.goals[i].tracking + "/" + quest.goals[i].amount, Color.black, "QuestText");
						break;
				}
			}
			
			// The skin is cleared before the button, so CLOSE is drawn with the default skin
			// instead of the custom one.
			GUI.skin = null;
			// At x=200 and 200 wide, the button is horizontally centred in the 600-wide group.
			if (GUI.Button(new Rect(200, 260, 200, 40), "CLOSE"))
			{
				Fabric.EventManager.Instance.PostEvent("UiCancelButton", null);
				display = false;
			}
			
			GUI.EndGroup();
		}
	}
}
