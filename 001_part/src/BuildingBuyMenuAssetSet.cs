/*
 * Serializable bundle of layout numbers and textures for a building purchase screen. Because it is
 * marked [Serializable], Unity can show and save it as a field of a component, so these values are
 * set in the editor rather than in code.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingBuyMenuAssetSet
{
	public float aspectRation;

	public float assetScreenWidth;

	public float assetScreenHeight;

	public float centerAreaHeight;

	public float popupLeftPosition;

	public Texture2D dockTexture;

	public Texture2D titleTexture;

	public Texture2D backgroundTexture;

	public Texture2D backgroundOpaqueTexture;

	public Texture2D buildingWindowTexture;

	public Texture2D infoWindowTexture;

	public Texture2D cancelButtonTexture;

	public Texture2D buyButtonTexture;

	public Texture2D deniedBuyButtonTexture;

	public Texture2D backButtonTexture;

	public Texture2D homeButtonTexture;

	public Texture2D coinTexture;

	public Texture2D coinResourceTexture;

	public Texture2D diamondResourceTexture;
}
