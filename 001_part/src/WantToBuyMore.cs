/*
 * Modal prompt shown when the player lacks gold or diamonds, offering to open the matching
 * currency window. Activate stores the resource type and raises GlobalUIManager.someWindowIsOn.
 * While display is set, OnGUI draws the prompt and handles the yes and no buttons each frame, and
 * Close clears both flags.
 */
using UnityEngine;

public class WantToBuyMore : MonoBehaviour
{
	private int width = 500;

	private int height = 250;

	public Texture2D yes;

	public Texture2D no;

	public Texture2D header;

	public bool display;

	public GUISkin skin;

	private Rect backgroundRectangle;

	private Rect yesRectangle;

	private Rect noRectangle;

	private Rect headerRectangle;

	private ResourceReward.ResourceType resourceType;

	private void Start()
	{
		float buttonScale = 0.7f;
		// Coordinates assume a 1024 by 768 layout; with a 500 by 250 box, the box sits at (262,
		// 259).
		backgroundRectangle = new Rect((1024 - width) * 0.5f, (768 - height) * 0.5f, width, height);
		// Buttons are scaled to 0.7 and centered vertically on the box's bottom edge at y = 509.
		// The yes button ends at x = 492 and the no button starts at 532, leaving a 40-unit gap
		// centered on 512.
		yesRectangle = new Rect(512f - yes.width * buttonScale - 20f, (768 + height) * 0.5f - yes.height * buttonScale * 0.5f, yes.width * buttonScale, yes.height * buttonScale);
		noRectangle = new Rect(532f, (768 + height) * 0.5f - no.height * buttonScale * 0.5f, no.width * buttonScale, no.height * buttonScale);
		float headerScale = 0.8f;
		// The header, scaled to 0.8, is centered horizontally on 512 and vertically on the box's
		// top edge at y = 259.
		headerRectangle = new Rect(512f - header.width * 0.5f * headerScale, (768 - height) * 0.5f - header.height * 0.5f * headerScale, header.width * headerScale, header.height * headerScale);
	}

	public void Activate(ResourceReward.ResourceType resourceType)
	{
		this.resourceType = resourceType;
		display = true;
		GlobalUIManager.someWindowIsOn = true;
	}

	private void OnGUI()
	{
		// The skin is applied every frame, even while the prompt is hidden.
		if (skin)
		{
			GUI.skin = skin;
		}
		if (!display)
		{
			return;
		}
		GUI.matrix = GUIScaleHelper.GetTopMatrix();
		GUI.Box(backgroundRectangle, string.Empty);
		GUI.DrawTexture(headerRectangle, header);
		string resourceName = string.Empty;
		if (resourceType == ResourceReward.ResourceType.Currency)
		{
			resourceName = "#1Gold#!";
		}
		else if (resourceType == ResourceReward.ResourceType.Premium)
		{
			resourceName = "#2Diamonds#!";
		}
		UtilityUI.DropShadowLabelColored(headerRectangle, "Get more!", Color.black, "BuyMenuContentHeader");
		UtilityUI.DropShadowLabelColored(backgroundRectangle, "\n\nYou don't have enough " + resourceName + ". \n\nWould you like to buy more?", Color.black, "TutorialText");
		if (GUI.Button(yesRectangle, yes, GUIStyle.none))
		{
			Close();
			// Close runs before the currency window opens. Resource types other than Currency and
			// Premium only close the prompt.
			if (resourceType == ResourceReward.ResourceType.Currency)
			{
				GlobalUIManager.buildingBuyMenu.OpenCurrencyWindow(ResourceReward.ResourceType.Currency);
			}
			else if (resourceType == ResourceReward.ResourceType.Premium)
			{
				GlobalUIManager.buildingBuyMenu.OpenCurrencyWindow(ResourceReward.ResourceType.Premium);
			}
		}
		UtilityUI.DropShadowLabelColored(new Rect(yesRectangle.x, yesRectangle.y - 10f, yesRectangle.width, yesRectangle.height), "\nyes", Color.black, "UpgradeMenuWhiteText");
		if (GUI.Button(noRectangle, no, GUIStyle.none))
		{
			DebugLogger.Log("Closed?");
			Close();
		}
		UtilityUI.DropShadowLabelColored(new Rect(noRectangle.x, noRectangle.y - 10f, noRectangle.width, noRectangle.height), "\nno", Color.black, "UpgradeMenuWhiteText");
		// Resets the GUI matrix so later GUI drawing is not scaled; the hidden path returns before
		// the matrix is ever changed.
		GUI.matrix = Matrix4x4.identity;
	}

	private void Close()
	{
		GlobalUIManager.someWindowIsOn = false;
		display = false;
	}
}
