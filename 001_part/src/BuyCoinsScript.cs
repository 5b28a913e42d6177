/*
 * Gold purchase window laid out at a fixed 1024x768 reference size. Start computes the box,
 * header, close button and six tile rectangles once. While display is set, DrawUI draws one tile
 * for each entry of BuyableProducts.GoldProducts under the scaled GUI matrix. A tile click hands
 * the product to RRInappBillingPluginKit and hides the window, and the close button hides it and
 * shows the quest system again. Both paths share the GlobalUIManager flags and the QuestSystem
 * hideQuestSystem flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyCoinsScript : MonoBehaviour {
	
	public int spacing = 10;
	public int buttonSize = 195;
	public int buttonSizeY = 170;
	public int buttonsPerLine = 3;
	
	private int boxWidth = 10;
	private int boxHeight = 10;
	
	public bool display;
	
	public Texture2D buttonTexture;
	public Texture2D header;
	
	public GUISkin skin;
	
	private Vector2 resolution;
	
	private Rect rectangle;
	private Rect background;
	private Rect closeRectangle;
	private Rect headerRectangle;
	
	private List<Rect> buttonPositions = new List<Rect>();
	
	void Start () {
		resolution = new Vector2(1024, 768);
		// With the defaults the box is (10 + 195) * 3 + 10 = 625 wide and (10 + 170) * 2 + 10 + 65
		// = 435 high, centred at x 199.5, y 166.5.
		boxWidth = (spacing + buttonSize) * buttonsPerLine + spacing;
		boxHeight = (spacing + buttonSizeY) * 2 + spacing + 65;
		rectangle = new Rect(resolution.x *0.5f - boxWidth * 0.5f, resolution.y * 0.5f - boxHeight*0.5f, boxWidth, boxHeight);
		background = new Rect(0,0,boxWidth, boxHeight);
		// The close button overlaps the box's top-right corner, with three quarters of its width
		// inside the box and a quarter of its height above it.
		closeRectangle = new Rect(rectangle.x + rectangle.width - VillageAssetLinker.GetVillageGUITexture("closeButton").width*0.75f , rectangle.y - VillageAssetLinker.GetVillageGUITexture("closeButton").height*0.25f, VillageAssetLinker.GetVillageGUITexture("closeButton").width, VillageAssetLinker.GetVillageGUITexture("closeButton").height);
		headerRectangle = new Rect(rectangle.x + rectangle.width*0.5f - header.width*0.5f, rectangle.y - header.height * 0.5f, header.width, header.height);
		
		// Builds exactly six rectangles, and DrawUI indexes them by product, so at most six
		// products can be shown. The split between rows is fixed at 3, while buttonsPerLine only
		// changes the box width and the row offsets. With the defaults the tiles sit at x 10, 205
		// and 400, the top row at y 15 and the bottom row at y 210; rows step by buttonSize, not
		// buttonSizeY.
		for(int i = 0; i < 6; i++) {
			if(i<3) {
				buttonPositions.Add(new Rect(spacing + i*buttonSize, 
				                             
				                            spacing + spacing*0.5f*(i/buttonsPerLine + 1) 
				                            + buttonSize*(i/buttonsPerLine)
				                             , buttonSize, buttonSizeY));
			}
			else {
				buttonPositions.Add(new Rect(spacing + (i-3) * buttonSize, 
				                            spacing*0.5f + spacing*0.5f*(i/buttonsPerLine + 1) 
				                            + buttonSize*(i/buttonsPerLine)
				                            , buttonSize, buttonSizeY));
			}
		}
	}
	
	public void DrawUI () {
		if(skin)
			GUI.skin = skin;
		if(display) {
			// Layout is in reference coordinates scaled by this matrix, which is reset to identity
			// at the end.
			GUI.matrix = GUIScaleHelper.GetTopMatrix();
			
			GlobalUIManager.someWindowIsOn = true;
			GUI.BeginGroup(rectangle);
			
			GUI.Box(background,string.Empty);
			GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = true;
			for(int i = 0; i < BuyableProducts.GoldProducts.Length; i++) {
				MicroTransaction microTrans = BuyableProducts.GoldProducts[i];
				GUI.DrawTexture(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.1f, 
				                         buttonPositions[i].y + buttonPositions[i].height*0.1f, buttonPositions[i].width, buttonPositions[i].height), buttonTexture);
				GUI.DrawTexture(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.2f, buttonPositions[i].y + buttonPositions[i].height*0.25f, 64, 64), VillageAssetLinker.GetVillageResourceIcon (ResourceReward.ResourceType.Currency));

				// Amounts above 5000 are shown in thousands, e.g. 12000 as "12 k", while 5000
				// stays "5000".
				string amount = microTrans.amount > 5000 ? (microTrans.amount/1000)+" k" : microTrans.amount+"";
				UtilityUI.DropShadowLabel(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.35f, buttonPositions[i].y + buttonPositions[i].height*0.25f - 5, 70,70), "   " + amount, Color.black, skin.GetStyle("StatLabelLeft"));
				UtilityUI.DropShadowLabel(new Rect(buttonPositions[i].x + buttonPositions[i].width*0.1f, buttonPositions[i].y + buttonPositions[i].height*0.77f, buttonPositions[i].width,32),
				                        	              microTrans.PriceAndCurrency, Color.black, skin.GetStyle("PriceLabel"));
				
				// An invisible button covering the whole tile.
				if(GUI.Button(buttonPositions[i], string.Empty, GUIStyle.none)) {
					GlobalUIManager.loadingScreen.display = true;
					GlobalUIManager.someWindowIsOn = true;
					Fabric.EventManager.Instance.PostEvent("UiOkButton");
					// The amount, currency type and price are stored on the plugin before
					// BuyProduct, which receives the product ID in lower case.
					RRInappBillingPluginKit.currencyAmount = microTrans.amount;
					RRInappBillingPluginKit.currencyType = 0;
					RRInappBillingPluginKit.realMoney = microTrans.usPrice;
					Debug.Log("productid bought: "+ microTrans.productID);
					RRInappBillingPluginKit.BuyProduct(microTrans.productID.ToLower());
					Debug.Log("Trying to buy " + microTrans.productID.ToLower());
					FlurryAgent.Instance.logGoldBought(microTrans.amount);
					// Hides the window but leaves someWindowIsOn set and the loading screen shown
					// while the purchase runs.
					display = false;
					GlobalUIManager.buyPremiumOn = false;
				}
			}
			
			GUI.EndGroup();
			GUI.DrawTexture(headerRectangle, header);
			
			UtilityUI.DropShadowLabel(new Rect(rectangle.x + rectangle.width*0.5f - 185, rectangle.y - 58, 300,100), "Buy gold", Color.black, skin.GetStyle("StatLabelLeft"));
			
			if(GUI.Button(closeRectangle, VillageAssetLinker.GetVillageGUITexture ("closeButton"),GUIStyle.none)) {
				Fabric.EventManager.Instance.PostEvent("UiCancelButton");
				display = false;
				GlobalUIManager.buyPremiumOn = false;
				GlobalUIManager.someWindowIsOn = false;
				GameObject.FindGameObjectWithTag("QuestSystem").GetComponent<QuestSystem>().hideQuestSystem = false;
			}
			GUI.matrix = Matrix4x4.identity;
		}
	}
	
}
