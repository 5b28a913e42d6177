using UnityEngine;

/// <summary>
/// One clickable friend tile. Its rects are relative to the enclosing GUI group.
/// </summary>
public class FacebookIcon {
	
	public Texture icon;
	public Texture background;
  
  public Rect rectangle;
  public Rect faceRectangle;
  public Rect nameRectangle;
  public string name;

  public bool showSendGiftScreen;
	
	public void InitializeFriend(Texture2D icon, Texture2D background, Rect rectangle, string name){
		this.icon = icon;
		this.background = background;
    
    // Tile width shrinks by 14. The face is inset 7 px and 30 px smaller: a 64 px tile gives a
    // 34x34 face.
    this.rectangle = new Rect(rectangle.x, rectangle.y, rectangle.width-14, rectangle.height);
    faceRectangle = new Rect(rectangle.x + 7, rectangle.y + 7, rectangle.width-30, rectangle.height-30);
    
    // The name starts 20 px above the tile's bottom, under the face: a 64 px tile at y 10 puts it
    // at y 54, inside the bar group of height 84.
    this.name = name;
    nameRectangle = new Rect(rectangle.x + 20, rectangle.y + rectangle.height - 20, rectangle.width-10, rectangle.height-10);
  }
	
	public void Draw(){
		GUI.DrawTexture(rectangle,background);
		GUI.DrawTexture(faceRectangle, icon);
    GUI.Label(nameRectangle, name);

    // Invisible button over the tile. It only raises the flag. FacebookBar clears it.
    if(GUI.Button(rectangle, string.Empty, GUIStyle.none))
    {
      showSendGiftScreen = true;
    }
	}
}
