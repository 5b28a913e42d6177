using UnityEngine;

/// <summary>
/// One purchasable pack of in-game currency.
/// </summary>
public class MicroTransaction{
	public string productID;

	public string displayName;

	// Corresponds to a tier in the Apple app store so that prices don't have to be specified fully
	public int priceTier;

	// Could be different currency (diamond/gold etc.) - eventually plan to make this customizable online
	// but for now just enumerated.
	public MicroTransactionType type;

	// How much of the currency (diamond/gold) will be given for performing this Microtransaction
	public int amount;
	
	// The price in US.
	public float usPrice;
	
	/// <summary>
	/// -1 means no regional price has been set. Setting Price to -1 falls back to usPrice again.
	/// </summary>
	private float regionPrice = -1;
	
	// Price based on their region
	public float Price{
		get{
			if(regionPrice != -1){
				return regionPrice;
			}else{
				return usPrice;
			}
		}
		set{
			regionPrice = value;
		}
	}

	public string CurrencySymbol{
		get{
			if(PlayerPrefs.HasKey("CurrencyCode")){
				return PlayerPrefs.GetString("CurrencyCode");
			}else{
				return "USD";
			}
		}
	}
	
	/// <summary>
	/// Example: 0.99 with no stored code gives "0.99 USD".
	/// </summary>
	public string PriceAndCurrency{
		get{
			return Price + " " + CurrencySymbol;
		}
	}
}
