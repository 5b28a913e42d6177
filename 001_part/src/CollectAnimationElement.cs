/*
 * Pairs a house with a timer and a "+amount" label fixed at construction.
 */
using UnityEngine;

public class CollectAnimationElement  {

	public HouseScript house;
	public float drawCollectAmountTimer;
	public string drawCollectText;
	
	public CollectAnimationElement(HouseScript house)
	{
		this.house = house;
		this.drawCollectText = "+"+house.GetCollectedCurrency();
	}
}
