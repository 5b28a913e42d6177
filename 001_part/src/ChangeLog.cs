/*
 * Shows a "What's new" panel once the tutorial is done and no other window is open. Start lays out
 * the panel on a 1024 by 768 canvas, waits a second, then polls once per frame. OnGUI draws the
 * panel while showMessage is set, using the top scale matrix from GUIScaleHelper. The shared
 * GlobalUIManager.someWindowIsOn flag is claimed when the panel opens and released by the continue
 * button.
 */
using System.Collections;
using UnityEngine;

public class ChangeLog : MonoBehaviour {
  private bool showMessage = false;
  private string message;
  private Rect backgroundRect;
  private Rect textAreaRect;
  private Rect okButtonRect;
  private Rect titleRect;

  public Texture2D titleDockTexture;
  public Texture2D okButtonTexture;
  public GUISkin skin;

  // Use this for initialization
  IEnumerator Start (){
    int width = 600;
    int height = 500;

    // For a 600 by 500 panel this places it at (212, 134). The text area is inset 40 px on each
    // side and 50 px from the top.
    backgroundRect = new Rect ((1024 - width) / 2, (768 - height) / 2, width, height);
    textAreaRect = new Rect ((1024 - width) / 2 + 40, (768 - height) / 2 + 50, width - 80, height - 100 - 30);
    okButtonRect = new Rect ((1024 - okButtonTexture.width) / 2, (768 - height) / 2 + height - okButtonTexture.height / 2 - 20, okButtonTexture.width, okButtonTexture.height);
    titleRect = new Rect (287, (768 - height) / 2 - 32, 450, 84);

    message = "\nWe updated game with lots of new\nbattles. We also added 3 #4kittens#!\nper battle that you can save.\n\nSaving more #4kittens#! allows you to\n#5level up#! and build more #2buildings#!.\n\nWe also balanced the old battles and \nthe prices of #1Gold#! and #2Diamonds#!";

    yield return new WaitForSeconds(1f);

    // While the tutorial is unfinished the flag is cleared, so the loop below ends after one pass
    // without showing anything.
    if (TutorialAgent.state != TutorialState.TUTORIAL_FINISHED) {
      Account.ShowChangeLog = false;
    }

    do {
      if (Account.ShowChangeLog && !GlobalUIManager.someWindowIsOn) {
        showMessage = true;
        GlobalUIManager.someWindowIsOn = true;
        Account.ShowChangeLog = false;
      }
      yield return 1;
    } while(!showMessage && Account.ShowChangeLog);
  }

  void OnGUI(){
    if (showMessage) DrawChangeLogBox ();
  }

  public void DrawChangeLogBox ()
  {
    GUI.skin = skin;
    GUI.matrix = GUIScaleHelper.GetTopMatrix ();
    GUI.Box (backgroundRect, string.Empty);
    GUI.DrawTexture(titleRect, titleDockTexture);
    UtilityUI.DropShadowLabel (titleRect, "WHAT'S NEW", Color.black, "BuyMenuContentHeader");
    UtilityUI.DropShadowLabelColored (textAreaRect, message, Color.black, "TutorialText");

    if (GUI.Button (okButtonRect, okButtonTexture, GUIStyle.none)) {
      Fabric.EventManager.Instance.PostEvent ("UiOkButton");
      GlobalUIManager.someWindowIsOn = false;
      showMessage = false;
    }

    UtilityUI.DropShadowLabel (okButtonRect, "CONTINUE", Color.black, "BuyMenuContentHeader");

    GUI.matrix = Matrix4x4.identity;
  }
}
