/*
 * Diamond shop window laid out on a 1024x768 virtual screen. Start sizes the box and precomputes
 * six button slots in two rows of three. DrawUI, called each GUI pass while display is set, draws
 * one tile per diamond product in those slots. A click on a tile starts an in-app purchase, and
 * the close button dismisses the window. While the window is open, it sets the shared window flag
 * and hides the quest system.
 */
using System.Collections.Generic;
using Fabric;
using UnityEngine;

public class BuyPremiumScript : MonoBehaviour {

	public bool	display;
	
	private Rect rectangle;
	private Rect background;
	private Rect closeRectangle;
	public Texture2D buttonTexture;
	public Texture2D header;
	public GUISkin skin;
	private Vector2	resolution;
	private Rect headerRectangle;

	private List<Rect> buttonPositions = new List<Rect>();
	public int spacing = 10;
	public int buttonSize = 180;
	public int buttonSizeY = 180;
	public int buttonsPerLine = 3;
	int boxWidth = 10;
	int boxHeight = 10;
	void Start() {
		resolution = new Vector2(1024, 768);
		// With the defaults the width is (10+180)*3+10 = 580 and the height is (10+180)*2+10+65 =
		// 465.
		boxWidth = (spacing + buttonSize) * buttonsPerLine + spacing;
		boxHeight = (spacing + buttonSizeY) * 2 + spacing + 65;
		rectangle = new Rect(resolution.x * .5f - boxWidth * .5f, resolution.y * .5f - boxHeight * .5f, boxWidth, boxHeight);
		background = new Rect(0, 0, boxWidth, boxHeight);
		// The close button sits on the top-right corner, with a quarter of its width past the
		// right edge and a quarter of its height above the top.
		closeRectangle = new Rect(rectangle.x + (rectangle.width) - VillageAssetLinker.GetVillageGUITexture("closeButton").width*0.75f, rectangle.y - (VillageAssetLinker.GetVillageGUITexture("closeButton").height * 0.25f), VillageAssetLinker.GetVillageGUITexture("closeButton").width, VillageAssetLinker.GetVillageGUITexture("closeButton").height);
		headerRectangle = new Rect(rectangle.x + rectangle.width * 0.5f - header.width*0.5f, rectangle.y - header.height*0.5f, header.width, header.height);

		// Slots are relative to the group origin and step horizontally by buttonSize with no gap.
		// Row 0 has y = 10+5 = 15 and row 1 has y = 5+10+180 = 195, so x runs 10, 190, 370.
		for (int i = 0; i < 6; i++) {
			if(i<3)
				buttonPositions.Add(new Rect(spacing + (i * buttonSize), (spacing + spacing*0.5f*(i/buttonsPerLine+1)) + (buttonSize * (i/buttonsPerLine)), buttonSize, buttonSizeY));
			else
				buttonPositions.Add(new Rect(spacing + ((i-3) * buttonSize), (spacing*0.5f + spacing*0.5f*(i/buttonsPerLine+1)) + (buttonSize * (i/buttonsPerLine)), buttonSize, buttonSizeY));
		}
	}
	public void DrawUI()
	{
		if(skin)
			GUI.skin = skin;
		if(display)
		{
			GUI.matrix = GUIScaleHelper.GetTopMatrix();
			GlobalUIManager.someWindowIsOn = true;
			GUI.BeginGroup(rectangle);
			GUI.Box(background, string.Empty);
			GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = true;
			// There must be at most six products, because buttonPositions holds exactly six slots.
			for(int i = 0; i < BuyableProducts.DiamondProducts.Length; i++)
			{
				MicroTransaction mt = BuyableProducts.DiamondProducts[i];
				GUI.DrawTexture(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.1f, buttonPositions[i].y + buttonPositions[i].height*0.1f, buttonPositions[i].width, buttonPositions[i].height), buttonTexture);
				string amountText = ""+mt.amount;
				UtilityUI.DropShadowLabel(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.35f, buttonPositions[i].y + buttonPositions[i].height*0.25f, 70, 70), " " + amountText, Color.black, skin.GetStyle("StatLabelLeft"));
				GUI.DrawTexture(new Rect(buttonPositions[i].x + buttonPositions[i].width * 0.2f, buttonPositions[i].y + buttonPositions[i].height * 0.25f, 64, 64), VillageAssetLinker.GetVillageResourceIcon(ResourceReward.ResourceType.Premium));

				UtilityUI.DropShadowLabel(new Rect(buttonPositions[i].x + buttonPositions[i].width * 0.1f, buttonPositions[i].y + buttonPositions[i].height * 0.77f, buttonPositions[i].width, 32), mt.PriceAndCurrency, Color.black, skin.GetStyle("PriceLabel"));

				// A purchase shows the loading screen, passes amount, type and price to the
				// billing kit, then buys the lowercased product id. Unlike the close button, it
				// leaves someWindowIsOn set and the quest system hidden.
				if(GUI.Button (buttonPositions[i], string.Empty, GUIStyle.none))
				{
					GlobalUIManager.loadingScreen.display = true;					
					GlobalUIManager.someWindowIsOn = true;
					EventManager.Instance.PostEvent("UiOkButton");
					RRInappBillingPluginKit.currencyAmount = mt.amount;
                    RRInappBillingPluginKit.currencyType = 4;
                    RRInappBillingPluginKit.realMoney = mt.Price;
					Debug.Log ("productid bought: " + mt.productID);
					RRInappBillingPluginKit.BuyProduct(mt.productID.ToLower());
					FlurryAgent.Instance.UpdateBuyPremiumEvent(mt.Price);
					FlurryAgent.Instance.logPremiumBought(mt.amount);
					display = false;
					GlobalUIManager.buyPremiumOn = false;
				}
			}
			// The header and title are drawn after EndGroup in scaled screen coordinates, so they
			// can extend above the box.
			GUI.EndGroup();		
			GUI.DrawTexture(headerRectangle, header);
			
			UtilityUI.DropShadowLabel(new Rect(rectangle.x + rectangle.width * 0.5f - 185, rectangle.y - 58, 300, 100), "Buy diamonds", Color.black, skin.GetStyle("StatLabelLeft"));
			// Close button
			
			if(GUI.Button (closeRectangle, VillageAssetLinker.GetVillageGUITexture("closeButton"), GUIStyle.none))
			{
				EventManager.Instance.PostEvent("UiCancelButton");
				display = false;
				GlobalUIManager.buyPremiumOn = false;
				GlobalUIManager.someWindowIsOn = false;
				GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
			}
			// The matrix is reset only when the window was displayed.
			GUI.matrix = Matrix4x4.identity;
		}
	}
}
