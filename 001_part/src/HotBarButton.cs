using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
public class HotBarButton {

    public Texture icon;
    public Texture background;
    public Rect rectangle;

    //In Portrait mode, the hit test rectangle should be the same as in Landscape mode, except for the
    //horizontal position.
    public Rect hitTestRectangle;
    public Rect hitTestRectanglePortrait;

    public MenuBlock.MenuComponents component;
    public string houseType;

	public void SetPictureAndSize (Texture icon, Texture background, Rect rectangle){
        this.icon = icon;
        this.background = background;
        this.rectangle = rectangle;
        // Shifts by the width/height difference: 256 px at 1024x768. Portrait shifts right instead
        // of up.
        hitTestRectangle = new Rect(rectangle.x, rectangle.y - (Screen.width - Screen.height), rectangle.width,
                rectangle.height);

        hitTestRectanglePortrait = new Rect(rectangle.x + (Screen.width - Screen.height), rectangle.y, rectangle.width,
                rectangle.height);
	}

    public void SetPosition(Rect rectangle)
    {
        this.rectangle = rectangle;
    }
	
	public bool CheckForClick(){
        // The y axis is flipped to the GUI coordinates rectangle is drawn in. The hit-test rects
        // are not used here.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);
        if(rectangle.Contains(mousePosition)){
            return true;
        }else{
            return false;
        }
	}
    
	public void Draw(){
        GUI.DrawTexture(rectangle, background);
        // The icon is drawn over the background in the same rect.
        GUI.DrawTexture(rectangle, icon);
	}
}
