/*
 * Shows a modal message box with either YES/NO buttons or a single OK button. `Activate` sets the
 * message, the mode and an integer state, clears old answers and blocks the camera. `DrawUI` must
 * then run in each GUI pass while `display` is true. A click stores the answer in `yesAnswered` or
 * `noAnswered` for other code to read, and restores the camera and window flag. `Close` hides the
 * box and clears `colors`.
 */
using UnityEngine;

public class AreYouSureScript : MonoBehaviour {

    public bool display = true;
    /// <summary>
    /// An answer in state 1 keeps the box open after yes; state 2 lets NO resume a paused combat.
    /// </summary>
    public int state = 0;
    string message = "Are you sure?";

    public GUISkin skin;

    public Rect rectangle;
    public Rect closeRectangle;

    Rect yes;
    Rect no;
    Rect ok;
    public Texture2D yesButtonTexture;
    public Texture2D noButtonTexture;

    public bool yesAnswered = false;
    public bool noAnswered = false;
    public bool yesOnly = false;
    /// <summary>
    /// Colored mode uses a taller box and the colored label style. It stays set until `Close`, so
    /// callers set it after `Activate`.
    /// </summary>
    public bool colors = false;

    public CombatFramework combatFrameWork;

	// Use this for initialization
	void Start () {
        // Fixed layout before scaling: with a 400x200 box, yes sits at (40,160), no at (210,160)
        // and OK at (120,160) inside the group.
        rectangle = new Rect(312, 284, 400, 200);
        closeRectangle = new Rect(rectangle.width + rectangle.x - 60, rectangle.y - 20, 75, 75);
        yes = new Rect(rectangle.width * 0.1f, rectangle.height * 0.8f, 150, 90);
        no = new Rect(rectangle.width * 0.9f - 150, rectangle.height * 0.8f, 150, 90);
        ok = new Rect(rectangle.width * 0.3f, rectangle.height * 0.8f, 150, 90);
	}

    /// <summary>
    /// Every call resets both answers, so readers see only the answer to the current message.
    /// </summary>
    public void Activate(string message, int state, bool yesOnly) {
        this.state = state;
        this.message = message;
        yesAnswered = false;
        noAnswered = false;
        this.yesOnly = yesOnly;
        display = true;
        GlobalUIManager.someWindowIsOn = true;

        GlobalUIManager.camera.cameraActive = false;
    }

    /// <summary>
    /// The skin is applied before the display check. Button rectangles are rebuilt each call
    /// because colored mode pushes them down by 56 (270 × 0.8 = 216 instead of 160).
    /// </summary>
    public void DrawUI() {
        if (skin) {
            GUI.skin = skin;
            GUI.skin.GetStyle("AreYouSureStyle").wordWrap = true;
        }

        if (display) {
            GUI.matrix = GUIScaleHelper.GetTopMatrix();
            if (colors) {
                GUI.Box(new Rect(rectangle.x, rectangle.y - 25, rectangle.width, rectangle.height + 80), string.Empty);
            }
            else {
                GUI.Box(rectangle, string.Empty);
            }
           

            if (colors) {
                GUI.BeginGroup(new Rect(rectangle.x, rectangle.y - 8, rectangle.width, rectangle.height + 150));
                yes = new Rect(rectangle.width * 0.1f, (rectangle.height + 70) * 0.8f, 150, 90);
                no = new Rect(rectangle.width * 0.9f - 150, (rectangle.height + 70) * 0.8f, 150, 90);
                ok = new Rect(rectangle.width * 0.3f, (rectangle.height + 70) * 0.8f, 150, 90);
            }
            else {
                GUI.BeginGroup(new Rect(rectangle.x, rectangle.y, rectangle.width, rectangle.height + 100));
                yes = new Rect(rectangle.width * 0.1f, (rectangle.height) * 0.8f, 150, 90);
                no = new Rect(rectangle.width * 0.9f - 150, (rectangle.height) * 0.8f, 150, 90);
                ok = new Rect(rectangle.width * 0.3f, (rectangle.height) * 0.8f, 150, 90);
            }

            if (yesOnly) {
                if (GUI.Button(ok, yesButtonTexture, GUIStyle.none)) {
                    yesAnswered = true;
                    GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                    GlobalUIManager.someWindowIsOn = false;

                    GlobalUIManager.camera.cameraActive = true;

                    // After yes, the box closes unless state is 1; then it stays visible with
                    // `yesAnswered` set.
                    if (state != 1) {
                        Close();
                    }
                }
            }
            else {
                if (GUI.Button(yes, yesButtonTexture, GUIStyle.none)) {
                    yesAnswered = true;
                    GlobalUIManager.actionBarScript.ChangeBar(ActionBarState.Neutral, 0, null);
                    GlobalUIManager.someWindowIsOn = false;

                    GlobalUIManager.camera.cameraActive = true;

                    if (state != 1) {
                        Close();
                    }
                    else if (state == 2 && combatFrameWork != null) {
                        combatFrameWork.paused = false;
                        CombatManager.paused = false;
                    }
                }

                // NO always closes the box, whatever the state.
                if (GUI.Button(no, noButtonTexture, GUIStyle.none)) {
                    noAnswered = true;

                    GlobalUIManager.someWindowIsOn = false;
                    GlobalUIManager.camera.cameraActive = true;
                    // Pressing NO in a state 2 dialog resumes a paused combat, unless it waits
                    // for GO in the buy menu.
                    if (state == 2 && combatFrameWork != null && !combatFrameWork.displayBuyMenu) {
                        combatFrameWork.paused = false;
                        CombatManager.paused = false;
                    }

                    Close();
                }
            }

            if (colors) {
                // Colored mode draws through the style that reads the #-markers; the plain mode
                // uses the dialog style with word wrap turned on above.
                UtilityUI.DropShadowLabelColored(new Rect(20f, 30f, rectangle.width - 40, rectangle.height + 40), message, Color.black, "TutorialText");
            }
            else {
                UtilityUI.DropShadowLabel(new Rect(20, 30, rectangle.width - 40, rectangle.height - 40), message, Color.black, "AreYouSureStyle");
            }

            if (yesOnly) {
                UtilityUI.DropShadowLabel(new Rect(ok.x, ok.y + 10, ok.width, ok.height), "OK", Color.black, "AreYouSureStyle");
            }
            else {
                UtilityUI.DropShadowLabel(new Rect(yes.x, yes.y + 10, yes.width, yes.height), "YES", Color.black, "AreYouSureStyle");
                UtilityUI.DropShadowLabel(new Rect(no.x, no.y + 10, no.width, no.height), "NO", Color.black, "AreYouSureStyle");
            }
            GUI.matrix = Matrix4x4.identity;
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Plays the cancel sound on every close, including after YES or OK.
    /// </summary>
    void Close() {
        Fabric.EventManager.Instance.PostEvent("UiCancelButton");

        GlobalUIManager.someWindowIsOn = false;
        display = false;
        colors = false;
    }
}
