/*
 * Shows a centred box congratulating the player on a completed quest. Its one button destroys the
 * window's whole game object and posts a UI sound event. Start computes the layout rectangles once
 * from width and height.
 */
using UnityEngine;

public class QuestCompletedWindow : MonoBehaviour 
{
	public int width;
	public int height;
	public GUISkin skin;
	
	private Rect groupBox;
	private Rect buttonBox;
	private Rect textBox;
	
	void Start () 
	{
		groupBox = new Rect((Screen.width - width) /2, (Screen.height - height) /2 , width, height);
		// The button is half the panel width and centred in it. For width 400 it starts at x=100
		// and spans 200.
		buttonBox = new Rect((width - (width/2)) /2, height - 90, width/2, 60);
		textBox = new Rect(20, 30, width - 40, height - 120);
	}
	
	void Update () {
	
	}
	
	void OnGUI () 
	{
		GUI.skin = skin;
		GUI.BeginGroup(groupBox, string.Empty, GUI.skin.box);
		UtilityUI.DropShadowLabel(textBox, "CONGRATULATIONS!\nQuest Completed", Color.black, "QuestCompleted");
		if (GUI.Button(buttonBox, string.Empty, "GreenButton")) 
		{
			Destroy(gameObject);
			Fabric.EventManager.Instance.PostEvent("UiOkButton", null);
		}
		GUI.skin = null;
		GUI.EndGroup();
	}
}
