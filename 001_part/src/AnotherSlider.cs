/*
 * Horizontal drag slider for immediate-mode GUI. Once the tutorial is finished, holding the
 * pointer on its area moves the handle, and the handle's offset becomes a 0 to 1 fraction of a
 * coin amount. It is set up once, then updated, drawn and read on each pass.
 */
using UnityEngine;

class AnotherSlider
{
	public Rect area;
	public Rect sliderRectangle;
	public Texture2D sliderTexture;
	public float sliderPercentage;
	public Vector2 scale;
	
	public void InitializeSlider(Texture2D sliderTexture, Rect area,Rect sliderRectangle, Vector2 scale)
	{
		this.sliderTexture = sliderTexture;
		this.area = area;
		this.sliderRectangle = sliderRectangle;
		this.scale = scale;
	}
	
	public int GetPercentageInCoins(int amountOfCoinsThatCanBeSpentNow)
	{
		// For example, area x 100 and width 564 with a 64-wide handle at x 350 give 250/500 = 0.5.
		sliderPercentage = (sliderRectangle.x-area.x)/(area.width-sliderTexture.width);
		
		if(sliderPercentage > 1)
		{
			sliderPercentage = 1;	
		}
		if(sliderPercentage<0.05f)
		{
			sliderPercentage = 0;	
		}
		int amountTotal = (int)(sliderPercentage * amountOfCoinsThatCanBeSpentNow);
		return amountTotal;
	}
	
	public void UpdateSlider()
	{
		if(TutorialAgent.state == TutorialState.TUTORIAL_FINISHED && GUI.RepeatButton(area, "", GUIStyle.none)) 
		{
			sliderRectangle.x = Input.mousePosition.x/scale.x-sliderTexture.width*0.5f;
		} 
	}
	
	public void DrawSlider()
	{
		GUI.DrawTexture(sliderRectangle, sliderTexture);
	}
}
