using System;
using UnityEngine;

/// <summary>
/// Inspector pairing of a lookup key with a GUI texture.
/// </summary>
[Serializable]
public class VillageGUIAsset
{
	public string key;

	public Texture2D texture;
}
