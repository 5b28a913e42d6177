/*
 * Earlier slider variant. Initialize copies the area and builds a background and an oversized
 * handle. Update follows the mouse while Fire1 is held after a press inside the area's vertical
 * band, draws the area box and always returns 1. GetAmount turns the handle position into a share
 * of a coin amount capped at the account balance.
 */
using UnityEngine;

class SliderOLD
{
	public Rect area;
	public Rect background;
	public Rect sliderButton;
	public float sliderPos;
	
	public Vector2 possibleScale;
	bool moving = false;
	
	public SliderOLD ()
	{
	}
	
	public void Initialize(Rect area, Vector2 scale){
		possibleScale = new Vector2(scale.x, scale.y);
		this.area.x = area.x;
		this.area.y = area.y;
		this.area.width = area.width;
		this.area.height = area.height;
		background = new Rect(0, area.height * 0.25f , area.width, area.height * 0.75f);
		sliderButton = new Rect(50, 0, area.height + 30, area.height + 30);
	}
	
	public int GetAmount(int sliderButtonWidth)
	{
		return GetAmount(sliderButtonWidth, Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
	}
	
	public int GetAmount(int sliderButtonWidth, int currency)
	{
		if(currency > Account.GetResourceAmount(ResourceReward.ResourceType.Currency))
		{
			currency = Account.GetResourceAmount(ResourceReward.ResourceType.Currency);
		}
		// Half of area.x is subtracted: area x 100 and width 400 with sliderPos 250 give 200/400 =
		// 0.5.
		float len = sliderPos - area.x*0.5f;
		float result = (len/area.width);
		
		if(result > 1){
			result = 1;
		}else if(result < 0){
			result = 0;
		}
		return (int)(currency * result);
		
	}
	
	public int Update(int distanceFromLeft, int sliderWidth, Rect sliderRectangle, int distanceFromTop)
	{
		
		// Input y starts at the bottom, so it is flipped into the scaled 768-high top-origin
		// layout.
		int mouseY = (int)(768 * possibleScale.y - Input.mousePosition.y);
		int ourY = (int)(area.y + sliderWidth);
		// Dragging starts only inside the band, but it continues outside the band for as long as
		// Fire1 stays held.
		if(area.y < mouseY && mouseY < ourY){
			moving = true;
		}
		if(!Input.GetButton("Fire1")){
			moving = false;
		}
		if(moving){
			int mouseX = (int)(Input.mousePosition.x - distanceFromLeft);
			float sliderWRight = sliderWidth*0.5f;
			
			if(area.x<= mouseX  && mouseX <= (area.x+area.width + sliderWRight)){
				sliderPos = mouseX-sliderWRight;
			}
			if(mouseX < area.x){
				sliderPos = area.x-sliderWRight;
			}
			if((area.x+area.width + sliderWRight) < mouseX)
			{
				sliderPos = area.x+area.width;
			}
		}
		GUI.Box(area,"");
		return 1;
	}
}
