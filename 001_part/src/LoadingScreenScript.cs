using UnityEngine;

public class LoadingScreenScript : MonoBehaviour {

  public Texture2D background;
  public Rect rectangle;
  public Vector2 resolution;
  public bool display;
	
	// Use this for initialization
	void Start () {
    GUIScaleHelper.Initialize(new Vector2(Screen.width, Screen.height));
    resolution = new Vector2(1024, 768);
    // Centred horizontally in 1024x768. Vertically it sits at a third of the free space: a 600x300
    // image gives (212, 156).
    rectangle = new Rect((resolution.x - background.width) * 0.5f, (resolution.y - background.height) * 0.333f, background.width, background.height);
	}

  /// <summary>
  /// Must be called from inside an OnGUI pass.
  /// </summary>
  public void DrawUI ()
  {
    // Skipped while a server alert is up, so the alert is not covered.
    if (display && !ServerCall.showAlert){
      GUI.matrix = GUIScaleHelper.GetTopMatrix();

      // Set on every draw and not cleared here, so something else must release it after loading.
      GlobalUIManager.someWindowIsOn = true; //Only because it would be horrible if
      //during loading someone would be clicking on buttons.

      GUI.DrawTexture(rectangle, background);

      GUI.matrix = Matrix4x4.identity;
    }
  }
}
