/*
 * Shows a pop-up listing how many cat, dog, turtle and bear units the player has against the
 * capacity of their buildings. Start fixes the layout and a uniform scale taken from the screen
 * height. Activate recounts units from PlayerArmyInformation and capacity from the buildings in
 * the scene, then places one icon for each type with non-zero capacity. DrawUI, called each GUI
 * pass, draws the icons with amount/max labels or a no-pets message; both the bottom button and
 * the close button hide the window. Activate should follow Start, since icon placement reads
 * groupRect and ownUnitRect.
 */
using UnityEngine;



public class GlobalArmyWindow : MonoBehaviour 
{

	/// <summary>
	/// Design resolution; all rects are in this space and are scaled by guiMatrix.
	/// </summary>
	public int screenWidth = 1024;
	public int screenHeight = 768;
	/// <summary>
	/// The ratio of the real screen height to 768, used for the uniform GUI scale.
	/// </summary>
	private float yScale = 1.0f;
	
	private Rect groupRect;
	
	private Rect backgroundRect;
	
	private Rect titleRect;
	private Rect closeRect;
	
	private Rect startButtonRect;
	
	private Rect ownUnitRect;
	
	private Rect requiredGroupRect;
	private Rect requiredBackgroundRect;
	
	private Rect requiredOKRect;
	private Rect requiredTitleRect;
	private Rect requiredContentBackground;
	private Rect requiredYouNeedRect;
	
	private Rect requiredTipRect;
	
	
	
	public Texture2D titleDockTexture;
	public Texture2D cancelButton;

	public Texture2D startCombatButton;
	public Texture2D startCombatButtonDenied;
	

	
	public Texture2D catTexture;
	public Texture2D dogTexture;
	public Texture2D turtleTexture;
	public Texture2D bearTexture;
	
	private Matrix4x4 guiMatrix;
	
	/// <summary>
	/// Counts the unit types with non-zero capacity; this sets the width of the icon row.
	/// </summary>
	private int ownUnitTypeAmount;
	
	private Rect catRect;
	private int catAmount;
	
	private Rect dogRect;
	private int dogAmount;
	
	private Rect turtleRect;
	private int turtleAmount;
	
	private Rect bearRect;
	private int bearAmount;
	
	private int catMax;
	private int dogMax;
	private int turtleMax;
	private int bearMax;

	
	private int requiredUnitTypes;

	
	
	public bool visible;
	public GUISkin skin;
	
	void Start () {
		
		
	
		// Example: a 384-pixel-high screen gives yScale 0.5 and shiftX 0.5, so groupRect.x = 196 +
		// 0.5*393 = 392.5 design units, which the 0.5 scale draws at 196.25 screen pixels.
		yScale = Screen.height / (float)screenHeight;
		float shiftX = 0.0f;
		if(yScale != 1)
		{
			shiftX = 1-yScale;
		}
		// Narrow screens move the group a further 160 design units to the left.
		if(Screen.width < 500)
		{
			groupRect = new Rect((screenWidth - 631)/2 + shiftX*(screenWidth - 631) - 160, (screenHeight - 460)/2 , 631, 460);
		}
		else
		{
			groupRect = new Rect((screenWidth - 631)/2 + shiftX*(screenWidth - 631), (screenHeight - 460)/2 , 631, 460);
		}
		
		backgroundRect = new Rect(20.0f, 20.0f, 591, 420);
		
		titleRect = new Rect((groupRect.width - titleDockTexture.width)/2.0f, 0, titleDockTexture.width, titleDockTexture.height);
		closeRect = new Rect(groupRect.width - cancelButton.width, 0, cancelButton.width, cancelButton.height);
		
		startButtonRect = new Rect((groupRect.width - startCombatButton.width)/2.0f, groupRect.height - startCombatButton.height, startCombatButton.width, startCombatButton.height);
		
		// The inner box sits 60 in from each side of the group and runs from y 90 to 290.
		ownUnitRect = new Rect(0 + 60.0f, 90f, groupRect.width-120f, 200);
		
		// Uses the same factor on both axes so that the 1024x768 layout keeps its proportions.
		guiMatrix = Matrix4x4.Scale(new Vector3(yScale, yScale, 1));
		
	}
	
	public void Activate()
	{
		GlobalUIManager.someWindowIsOn = true;
		visible = true;
		CalculateAmounts();
		CalculateIconLocations ();
	}
	
	private void CalculateAmounts()
	{
		ownUnitTypeAmount = 0;
		
		catAmount = 0;
		dogAmount = 0;
		bearAmount = 0;
		turtleAmount = 0;
		
		catMax = 0;
		dogMax = 0;
		turtleMax = 0;
		bearMax = 0;
		
		// Checks ids 1 to 8, but only the four listed unit names are stored.
		for(int i = 1;i<9;i++)
		{
			if(i == (int) UnitName.StarterCat || i == (int) UnitName.StarterDog || i == (int) UnitName.Bear || i == (int) UnitName.Turtle)
			{
				int unitAmount = PlayerArmyInformation.GetUnitAmount(i);
				switch(i)
				{
				case (int) UnitName.StarterCat: 
					catAmount = unitAmount;
					// Capacity comes from buildings matched by exact GameObject name. A type
					// counts as owned only when its capacity is non-zero, so an amount stored with
					// zero capacity is never drawn.
					catMax = GetMaxUnits("Cat Basket");
					if(catMax != 0)
					{
						ownUnitTypeAmount ++;
					}
					break;
				case (int) UnitName.StarterDog: 
					dogAmount = unitAmount;
					dogMax = GetMaxUnits("Dog House");
					if(dogMax != 0)
					{
						ownUnitTypeAmount ++;
					}
					break;
				case (int) UnitName.Bear: 
					bearAmount = unitAmount;
					bearMax = GetMaxUnits("Bear Cave");
					if(bearMax != 0)
					{
						ownUnitTypeAmount ++;
					}
					break;
				case (int) UnitName.Turtle: 
					turtleAmount = unitAmount;
					turtleMax = GetMaxUnits("Shell House");
					if(turtleMax != 0)
					{
						ownUnitTypeAmount ++;
					}
					break;
					
				}
			}
		}
		
		
	}
	
	private int GetMaxUnits(string buildingName)
	{
		int returnValue = 0;
		// Sums capacity over all objects tagged VillageBuilding that have this name, so two Dog
		// Houses add up; no match gives 0.
		foreach(GameObject buildingObject in GameObject.FindGameObjectsWithTag("VillageBuilding"))
		{
			if(buildingObject.name == buildingName)
			{
				returnValue += buildingObject.GetComponent<HouseScript>().GetMaxUnits();
			}
		}
		return returnValue;
	}

	
	private void CalculateIconLocations()
	{
		// Centres a row of icons spaced 20 apart, all sized by catTexture. With 3 types, a
		// 631-wide group and 100-wide icons: (631 - 300 - 40)/2 = 145.5, so the icons sit at
		// 145.5, 265.5 and 385.5.
		float startXLocation = (groupRect.width - ownUnitTypeAmount * catTexture.width - (ownUnitTypeAmount - 1)*20)/2;
		int indexTune = 0;
		// The order is cat, dog, turtle, bear. indexTune advances only for types that are placed,
		// so skipped types leave no gap.
		for (int i = 0; i < 4; i++) {
			switch(i)
			{
			case 0: 
				if(catMax != 0)
				{
					// Icons sit 50 above the bottom of ownUnitRect, leaving room for the amount
					// label below them.
					catRect = new Rect(startXLocation + indexTune * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
					indexTune ++;
				}
				break;
			case 1:
				if(dogMax != 0)
				{
					dogRect = new Rect(startXLocation + indexTune * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
					indexTune ++;
				}
				break;
				
			case 2:
				if(turtleMax != 0)
				{
					turtleRect = new Rect(startXLocation + indexTune * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
					indexTune ++;
				}
				break;
				
			case 3:
				
				if(bearMax != 0)
				{
					bearRect = new Rect(startXLocation + indexTune * (catTexture.width + 20), ownUnitRect.y + ownUnitRect.height - 50 - catTexture.height, catTexture.width, catTexture.height);
					indexTune ++;
				}
				break; 
			}
		}
		
	}
	
	
	public void DrawUI()
	{
		GUI.skin = skin;
		// The skin and matrix are set even when the window is hidden, and both are reset at the
		// end of every call.
		GUI.matrix = guiMatrix;
		if(visible)
		{
			// Set again on every frame while the window is visible.
			GlobalUIManager.someWindowIsOn = true;
			GUI.BeginGroup(groupRect);
			GUI.Box(backgroundRect, string.Empty);
			GUI.DrawTexture(titleRect, titleDockTexture);
			UtilityUI.DropShadowLabel(titleRect, "Pets", Color.black, "BuyMenuContentHeader");
			GUI.Box(ownUnitRect, string.Empty, "BuyMenuContentBox");
			if(catMax!=0)
			{
				GUI.DrawTexture(catRect, catTexture);
				// A label 24 high, 2 below the icon, shows amount/max, for example 3/10.
				UtilityUI.DropShadowLabel(new Rect(catRect.x,catRect.y + catRect.height + 2,catRect.width, 24), catAmount.ToString()+"/"+catMax, Color.black, "BuyMenuInfoHeader");
			}
			if(dogMax!=0)
			{
				GUI.DrawTexture(dogRect, dogTexture);
				UtilityUI.DropShadowLabel(new Rect(dogRect.x,dogRect.y + dogRect.height + 2,dogRect.width, 24), dogAmount.ToString()+"/"+dogMax, Color.black, "BuyMenuInfoHeader");
			}
			if(turtleMax!=0)
			{
				GUI.DrawTexture(turtleRect, turtleTexture);
				UtilityUI.DropShadowLabel(new Rect(turtleRect.x,turtleRect.y + turtleRect.height + 2,turtleRect.width, 24), turtleAmount.ToString()+"/"+turtleMax, Color.black, "BuyMenuInfoHeader");
			}
			if(bearMax!=0)
			{
				GUI.DrawTexture(bearRect, bearTexture);
				
				UtilityUI.DropShadowLabel(new Rect(bearRect.x,bearRect.y + bearRect.height + 2,bearRect.width, 24), bearAmount.ToString()+"/"+bearMax, Color.black, "BuyMenuInfoHeader");
			}
			// NO PETS sits lower in the box because no icons fill it.
			if(bearMax == 0&& turtleMax == 0&& dogMax == 0&& catMax == 0)
			{
				UtilityUI.DropShadowLabel(new Rect(ownUnitRect.x, ownUnitRect.y + 10 + 70, ownUnitRect.width, 24), "NO PETS", Color.black, "BuyMenuInfoHeader");

			}
			else{
				UtilityUI.DropShadowLabel(new Rect(ownUnitRect.x, ownUnitRect.y + 10, ownUnitRect.width, 24), "MY PETS", Color.black, "BuyMenuInfoHeader");
			}
			
			// The bottom button only closes the window, like the close button; its caption is
			// drawn after it.
			if(GUI.Button(startButtonRect, startCombatButton, GUIStyle.none))
			{
				Fabric.EventManager.Instance.PostEvent("UiCancelButton");
				visible = false;
				GlobalUIManager.someWindowIsOn = false;
				
			}
			UtilityUI.DropShadowLabel(new Rect(20.0f, startButtonRect.y-60, backgroundRect.width, 100), "Build more pet houses to train more pets!", Color.black, "TutorialText");
			UtilityUI.DropShadowLabel(startButtonRect,"CLOSE",Color.black,"BuyMenuContentHeader");
			if(GUI.Button(closeRect, cancelButton, GUIStyle.none))
			{
				Fabric.EventManager.Instance.PostEvent("UiCancelButton");
				visible = false;
				GlobalUIManager.someWindowIsOn = false;
				
			}
			
			GUI.EndGroup();
		}
		// Restores the default matrix and skin so that later GUI code is unaffected.
		GUI.matrix = Matrix4x4.identity;
		GUI.skin = null;
		
	}
}
