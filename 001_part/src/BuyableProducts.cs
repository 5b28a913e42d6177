/*
 * Loads the list of buyable products from the "buyableProducts" XML once, on first use. It then
 * serves that list as a case-insensitive ID lookup and as cached arrays of diamond products, gold
 * products and product IDs. Every accessor calls Load first, so no setup call is needed. Each
 * filtered array is built on its first access and reused after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyableProducts : MonoBehaviour {
	private static bool isLoaded;
	
	private static MicroTransaction[] diamondProducts;
	private static MicroTransaction[] goldProducts;
	private static string[] productIDs;
	private static List<MicroTransaction> products = null;

	public static void Load(){
		if (!isLoaded) {
			products = FetchXML.Fetch<List<MicroTransaction>>("buyableProducts");
			isLoaded = true;
		}
	}
	
	public static MicroTransaction GetProduct(string productID){
		Load();

		foreach(MicroTransaction product in products){
			// Both IDs are lower-cased, so "Gold_Pack" matches "gold_pack". The first match in
			// list order wins, and null means no product matched.
			if(product.productID.ToLower() == productID.ToLower()){
				return product;
			}
		}

		return null;
	}
	
	public static MicroTransaction[] DiamondProducts{
		get{
			Load();

			if(diamondProducts == null){
				var transactions = new List<MicroTransaction>();

				foreach(MicroTransaction product in products){
					if(product.type == MicroTransactionType.Diamonds){
						transactions.Add(product);
					}
				}
				diamondProducts = transactions.ToArray();
			}
			
			return diamondProducts;
		}
	}
	
	public static MicroTransaction[] GoldProducts{
		get{
			Load();

			if(goldProducts == null){
				var transactions = new List<MicroTransaction>();
				
				foreach(MicroTransaction product in products){
					if(product.type == MicroTransactionType.Gold){
						transactions.Add(product);
					}
				}
				goldProducts = transactions.ToArray();
			}
			
			return goldProducts;
		}
	}
	
	public static string[] ProductIDs{
		get{
			Load();

			if(productIDs == null){
				var productTypes = new List<string>();

				foreach(MicroTransaction product in products){
					productTypes.Add(product.productID);
				}
				productIDs = productTypes.ToArray();
			}
			
			return productIDs;
		}
	}
}
