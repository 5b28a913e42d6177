/*
 * Fields for a building menu with resource and unit tabs: textures, layout rectangles, scroll
 * positions and the two button lists. Every method here returns at once without effect, and
 * HasMoney and HasResourceRequirements return false for any input.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Empty type whose only use here is as the element type of the list LockAllButThese takes.
/// </summary>
public class DontMindMe {
}

public class BuildingMenuScript : MonoBehaviour {
	
	public Vector2 realMousePosition = new Vector2();
	
	public bool display;
	private Texture2D fullscreenBackgroundTexture;
	private Texture2D backgroundTexture;
	private Texture2D closeTexture;
	
	private Texture2D buttonTexture;
	
	private Texture2D openTab;
	private Texture2D closedTab;
	
	private Texture2D houseIcon;
	private Texture2D swordIcon;
	private Texture2D starIcon;
	private Texture2D lockIcon;
	
	/// <summary>
	/// Default menu size in pixels; both fields are public, so inspector values can replace them.
	/// </summary>
	public float width = 824;
	public float height = 468;
	

	public int spacing = 10;
	
	
	public Rect rectangle;
	public Rect background;
	public Rect innerRectangle;
	private Rect scrollGroup;
	private Rect scrollGroupUnits;
	private Rect closeRectangle;
	
	/// <summary>
	/// Both lists start empty, and none of the methods here adds to them.
	/// </summary>
	public List<BuildingButton> resourceButtons = new List<BuildingButton>();
	public List<BuildingButton> unitButtons = new List<BuildingButton>();
	
	private MicroVillageUI microVillageUIScript;
	
	public Vector2 resourceScrollPosition = new Vector2();
	private Rect resourceScrollView;
	private Rect resourceScrollArea;
	private int resourceBarWidth;
	
	public Vector2 unitScrollPosition = new Vector2();
	private Rect unitScrollView;
	private Rect unitScrollArea;
	public int unitBarWidth;
	
	public GUISkin guiSkin;
	
	void Awake () {
		
	}

	void Start () {
		
	}
	
	void Scrolling () {
		return;
	}
	
	public void DrawUI () {
		return;
	}

	public void Clear () {
		return;
	}

	void DrawRequirements (int index) {
		return;
	}
	
	/// <summary>
	/// Returns false for any cost, so a caller checking it always treats the player as unable to
	/// pay.
	/// </summary>
	bool HasMoney(int cost, List<ResourceReward> resourceCosts) {
		return false;
	}
	
	bool HasResourceRequirements(List<ResourceReward> resourceCosts) {
		return false;
	}
	
	void DrawPreTabs () {
		return;
	}
	void DrawPostTabs() {
		return;
	}
	
	void GenerateResourceButtons () {
		return;
	}

	void GenerateUnitButtons () {
		return;
	}
	
	void GetTextures () {
		return;
	}
	public void ChangeButtonState(BuildingType bType, int bID, bool disabled) {
		return;
	}

	public void LockAllButThese(List<DontMindMe> listOfPressableButtons) {
		return;
	}
	public void UpdateAvailableBuildings() {
		return;
	}
}
