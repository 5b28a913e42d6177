/*
 * Serializable record linking an id and currency type to a texture.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyItem  {
	public int id;
	public ResourceReward.ResourceType currencyType;
	public Texture2D texture;
}
