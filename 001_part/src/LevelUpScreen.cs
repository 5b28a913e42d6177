/*
 * Draws a level-up panel through Unity's immediate-mode GUI while display is set and the tutorial
 * agent is not visible. Start lays the panel out once in a fixed 1024x768 reference space, and
 * DrawUI switches to a scaling matrix before drawing, so every rect stays in reference
 * coordinates. DrawUI makes GUI calls, so it has to run during a GUI event. The fanfare plays once
 * for each showing, and soundPlayed is cleared again while the panel is hidden. The panel lists
 * the buildings that PlayerLevels reports for the player's current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpScreen : MonoBehaviour
{
#region PublicVariables
	public Texture2D titleBackground;
	public Texture2D acceptButton;
	public Rect backRect;
	public Rect titleRect;
	public Rect acceptRect;
	public Rect titleTextRect;
	public Rect acceptTextRect;
	public Vector2 resolution;
	public bool display;
	public bool soundPlayed;
	public GUISkin guiSkin;
#endregion PublicVariables
	
#region PrivateVariables
	private float moi;
	private int offset;
	private Rect background = new Rect(0,0,606,579);

	public Vector3 scaleVector;

#endregion PrivateVariables

	void Start ()
	{
		resolution = new Vector2(1024,768);
		backRect = new Rect(209,200,background.width,439);
		// Centres the title horizontally in the 1024-wide space and puts its bottom edge on the
		// top of backRect; a 400-wide texture gives x = (1024-400)*0.5 = 312.
		titleRect = new Rect( (resolution.x-titleBackground.width)*0.5f, backRect.y-titleBackground.height, titleBackground.width, titleBackground.height);
		// The button is centred and straddles the bottom edge of the box, which is at 200+439 =
		// 639, so its top is at 639 minus half its height.
		acceptRect = new Rect((resolution.x-acceptButton.width)*0.5f, backRect.y + backRect.height - acceptButton.height*0.5f, acceptButton.width, acceptButton.height);

		// Both text rects are 300x70 and centred on the centre of their texture, which is why 150
		// and 35 are subtracted.
		titleTextRect=new Rect(titleRect.x+titleRect.width*0.5f-150f, titleRect.y+titleRect.height*0.5f-35f,300,70);
		acceptTextRect=new Rect(acceptRect.x+acceptRect.width*0.5f-150f, acceptRect.y+acceptRect.height*0.5f-35f,300,70);

		// At a screen width of 1280 this gives 1280/1024 - 0.1 = 1.15 on x and y.
		scaleVector = new Vector3(Screen.width/resolution.x-.1f,Screen.width/resolution.x-.1f,1);
	}
	
	public int deleteMe = 1;
	public void DrawUI () {
        if (guiSkin)
            GUI.skin = guiSkin;

		if(display && !TutorialAgent.isVisible)
		{
            if (!soundPlayed)
            {
                Debug.Log("FANFAAAAAAREEEEEE!!!!!");
				Fabric.EventManager.Instance.PostEvent("UiQuitGameButton");
				GlobalUIManager.someWindowIsOn = true;
                soundPlayed = true;
            }
			// Stays set on every drawn frame and keeps the camera off while the panel is open.
			GlobalUIManager.someWindowIsOn=true;
			GlobalUIManager.camera.cameraActive = false;
            GUI.matrix = GUIScaleHelper.GetYouWinMatrix();

            GUI.Box(backRect, string.Empty);

			GUI.DrawTexture(titleRect, titleBackground);
			GUI.DrawTexture(acceptRect, acceptButton);
			// An invisible button over the accept texture; clearing display sends the next call to
			// the else branch, which re-arms the sound.
			if (GUI.Button(acceptRect, string.Empty, GUIStyle.none))
			{
				GlobalUIManager.someWindowIsOn=false;
				display = false;
				Fabric.EventManager.Instance.PostEvent("UiOkButton");
			}
			
			UtilityUI.DropShadowLabel(acceptTextRect, "OK", Color.black, guiSkin.GetStyle("YouWinText"));
			UtilityUI.DropShadowLabel(new Rect(acceptTextRect.x-75,backRect.y+50,450,70), "You reached level "+Account.PlayerLevel+"!", Color.black, guiSkin.GetStyle("YouWinText"));
			
			// Inside the group, coordinates start at the box origin plus (50,100), and anything
			// past 500x280 is clipped.
			GUI.BeginGroup(new Rect(backRect.x+50, backRect.y+100, 500,280));
			int index = 0;
			List<BuildingAmount> levelUpUnlocks = PlayerLevels.GetLevelUpBuildings(Account.PlayerLevel);
			foreach(BuildingAmount newBuilding in levelUpUnlocks)
			{
				index++;
				// iconWidth takes the icon's width and iconHeight takes its height, so the rect below
				// draws the icon at its native size.
				int iconWidth = VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(newBuilding.buildingType, newBuilding.buildingID)).width;
				int iconHeight = VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(newBuilding.buildingType, newBuilding.buildingID)).height;
				// index starts at 1, so with 128-wide icons and offset 0 the first icon sits at x
				// = 128-32+10-80 = 26 and the second at 154.
				GUI.DrawTexture(new Rect(index*iconWidth-iconWidth*0.25f+10-80-offset, -iconWidth*0.25f+30, iconWidth, iconHeight), VillageAssetLinker.GetVillageIcon(BuildingInformations.GetBuildingName(newBuilding.buildingType, newBuilding.buildingID)));
				UtilityUI.DropShadowLabel(new Rect(index*iconWidth-80-offset-150,215,450,70), BuildingInformations.GetBuildingName(newBuilding.buildingType, newBuilding.buildingID)+" unlocked", Color.black, guiSkin.GetStyle("YouWinText"));
			}
			GUI.EndGroup();

            GUI.matrix = Matrix4x4.identity;
        }
		else
		{
			soundPlayed = false;
		}
	}
}
