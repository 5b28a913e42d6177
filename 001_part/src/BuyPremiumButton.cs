/*
 * Holds an amount plus a width and height, all set in the constructor.
 */
using UnityEngine;

public class BuyPremiumButton {
	public int amount;
	public int width;
	public int height;
	
	public BuyPremiumButton(int amount, int width, int height) {
		this.amount = amount;
		this.width = width;
		this.height = height;
	}
}
