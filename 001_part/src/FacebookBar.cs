/*
 * Draws a bottom bar of friend icons and, when one is clicked, a send-gift panel for that friend.
 * Start fills the list with fixed entries. Each added icon gets a slot to the right of the
 * previous one, and the bar is resized to fit. OnGUI draws every icon inside a group, notes which
 * icon has its showSendGiftScreen flag set, and passes that to DrawSendGift, whose buttons clear
 * the flag on all icons. Update lays the bar out again whenever the device reports a landscape or
 * portrait orientation.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookBar : MonoBehaviour {

  public int iconHeight = 64;
  public int iconWidth = 64;
  public int iconSpacing = 20;

  public bool display = true;
  
  public Texture2D background;
  public GUISkin guiSkin;

  private Rect bottomBarGroupRectangle;
  private Rect bottomBarBackgroundRectangle;
  private Rect showSendGiftRectangle;

  public Texture2D buttonBackground;
  
  public Texture2D rose;
  public Texture2D bob;
  public Texture2D george;
  public Texture2D lisa;
  public Texture2D mary;
  
  public Texture2D no_image;
  
  public List<FacebookIcon> friends = new List<FacebookIcon>();
  
  public void Start(){
    AddItemToCatalogue(no_image, "Invite friend");
    AddItemToCatalogue(no_image, "Invite friend");
    AddItemToCatalogue(george, "George");
    AddItemToCatalogue(mary, "Mary");
    AddItemToCatalogue(lisa, "Lisa");
  }
  
  public void AddItemToCatalogue(Texture2D face, string name){
    friends.Add(new FacebookIcon());
    
    // The slot's x comes from its index. With 64 px icons and 20 px spacing, the third icon (index
    // 2) starts at 20 + 2 × 84 = 188, and 10 px down inside the group.
    friends[friends.Count-1].InitializeFriend(face, buttonBackground, new Rect(iconSpacing + (friends.Count - 1) * (iconWidth + iconSpacing), 10, iconWidth, iconHeight), name);
    
    UpdateBottomBarWidth();
  }
  
  public void UpdateBottomBarWidth(){
    int totalWidth = friends.Count * (iconSpacing+iconWidth) + iconSpacing;

    // Five icons give a width of 5 × 84 + 20 = 440. The group is centred on the screen, then
    // shifted 85 px left. With the default sizes, its background box covers only the lower part,
    // starting at y 52.
    bottomBarGroupRectangle = new Rect(Screen.width * 0.5f - totalWidth * 0.5f - 85f, Screen.height - iconHeight - iconSpacing, totalWidth, iconHeight+iconSpacing);
    bottomBarBackgroundRectangle = new Rect(0, iconHeight * 0.5f + iconSpacing, (friends.Count * (iconSpacing+iconWidth) + iconSpacing), iconHeight*0.5f + iconSpacing);
    showSendGiftRectangle = new Rect(Screen.width / 2 - 200, Screen.height - 400, 400, 260);
  }
  
  private void OnGUI(){
    if(display){
      if(guiSkin != null){
        GUI.skin = guiSkin;
      }

      bool showSendGiftScreen = false;
      string friendName = string.Empty;

      GUI.BeginGroup(bottomBarGroupRectangle);

      GUI.Box(bottomBarBackgroundRectangle, string.Empty);

      foreach(FacebookIcon icon in friends){
        icon.Draw();

        // If several icons are flagged, the last one in list order supplies the name shown on the
        // panel.
        if(icon.showSendGiftScreen)
        {
          showSendGiftScreen = true;
          friendName = icon.name;
        }
      }

      GUI.EndGroup();

      DrawSendGift(showSendGiftScreen, friendName);
    }
  }

  private void DrawSendGift(bool showSendGiftScreen, string friendName){
    if(showSendGiftScreen)
    {
      GUI.DrawTexture(showSendGiftRectangle, background);
      GUI.Label(new Rect(showSendGiftRectangle.x + 20, showSendGiftRectangle.y + 20,
              360, 160), "Give a Gift to " + friendName + "!");
      
      if(GUI.Button(new Rect(showSendGiftRectangle.x + 10, showSendGiftRectangle.y + showSendGiftRectangle.height - 120,
                             150, 110), "Give a Gift")){
        // Both buttons do the same thing: clearing every flag closes the panel on the next OnGUI
        // pass.
        foreach(FacebookIcon s in friends)
        {
          s.showSendGiftScreen = false;
        }
      }
      if(GUI.Button(new Rect(showSendGiftRectangle.x + showSendGiftRectangle.width - 160, showSendGiftRectangle.y + showSendGiftRectangle.height - 120,
                             150, 110), "Close")){
        foreach(FacebookIcon s in friends)
        {
          s.showSendGiftScreen = false;
        }
      }
    }
  }

  private void Update(){
    HandleTurning();
  }

  private void HandleTurning ()
  {
    //Turning
    if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
      Screen.orientation = ScreenOrientation.LandscapeLeft;
      
      UpdateBottomBarWidth();
    }
    if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
      Screen.orientation = ScreenOrientation.LandscapeRight;
      
      UpdateBottomBarWidth();
    }
    if (Input.deviceOrientation == DeviceOrientation.Portrait) {
      Screen.orientation = ScreenOrientation.Portrait;

      UpdateBottomBarWidth();
    }
    if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
      Screen.orientation = ScreenOrientation.PortraitUpsideDown;
      
      UpdateBottomBarWidth();
    }
  }
}
