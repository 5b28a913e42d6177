/*
 * Scene component holding editor-filled lists of village textures, building prefabs and particle
 * prefabs, looked up by key, ID or type. A static property finds the one tagged instance and
 * caches it, and the static helpers reach the lists through it. Every lookup is a linear scan that
 * returns the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillageAssetLinker : MonoBehaviour
{
	/// <summary>
	/// Cache for the property below. Unity's overloaded truth test treats a destroyed component as
	/// false, so a stale reference left after a scene change is looked up again.
	/// </summary>
	private static VillageAssetLinker villageAssetLinkerSource;

	public List<VillageGUIAsset> villageGUIAssets = new List<VillageGUIAsset>();

	public List<VillagePrefabAsset> villagePrefabAssets = new List<VillagePrefabAsset>();

	public List<VillageIcon> villageIcons = new List<VillageIcon>();

	public List<UnitIcon> unitIcons = new List<UnitIcon>();

	public List<VillageParticle> villageParticles = new List<VillageParticle>();

	public List<VillageResourceIcon> villageResourceIcons = new List<VillageResourceIcon>();

	public List<CurrencyItem> currencyItems = new List<CurrencyItem>();

	/// <summary>
	/// Logs an error and returns null when no object has the tag or the tagged object lacks this
	/// component. The static helpers below read lists from the result without checking it.
	/// </summary>
	public static VillageAssetLinker villageAssetLinker
	{
		get
		{
			if (villageAssetLinkerSource)
			{
				return villageAssetLinkerSource;
			}
			GameObject linkerObject = GameObject.FindGameObjectWithTag("VillageAssetLinker");
			if (!linkerObject)
			{
				Debug.LogError("Cant find village asset linker");
			}
			else
			{
				villageAssetLinkerSource = linkerObject.GetComponent<VillageAssetLinker>();
				if (!villageAssetLinkerSource)
				{
					Debug.LogError("The object with the tag VillageAssetLinker doesn't have the script attached");
				}
				else
				{
					return villageAssetLinkerSource;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Instance counterpart of GetVillageGUITexture; returns the whole entry whether or not it has
	/// a texture.
	/// </summary>
	public VillageGUIAsset GetVillageGUIAsset(string key)
	{
		foreach (VillageGUIAsset villageGUIAsset in villageGUIAssets)
		{
			if (key == villageGUIAsset.key)
			{
				return villageGUIAsset;
			}
		}
		return null;
	}

	public static Texture2D GetVillageIcon(string name)
	{
		foreach (VillageIcon villageIcon in villageAssetLinker.villageIcons)
		{
			if (villageIcon.name == name)
			{
				return villageIcon.texture;
			}
		}
		return null;
	}

	public static Texture2D GetVillageResourceIcon(ResourceReward.ResourceType type)
	{
		foreach (VillageResourceIcon villageResourceIcon in villageAssetLinker.villageResourceIcons)
		{
			if (villageResourceIcon.type == type)
			{
				return villageResourceIcon.texture;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on unitID only; the first icon with that ID is returned.
	/// </summary>
	public static Texture2D GetUnitIcon(int unitID)
	{
		foreach (UnitIcon unitIcon in villageAssetLinker.unitIcons)
		{
			if (unitIcon.unitID == unitID)
			{
				return unitIcon.texture;
			}
		}
		return null;
	}

	/// <summary>
	/// A matching key with no texture is logged and the scan continues, so a later entry with the
	/// same key and a texture can still be returned.
	/// </summary>
	public static Texture2D GetVillageGUITexture(string key)
	{
		foreach (VillageGUIAsset villageGUIAsset in villageAssetLinker.villageGUIAssets)
		{
			if (key == villageGUIAsset.key)
			{
				if (villageGUIAsset.texture)
				{
					return villageGUIAsset.texture;
				}
				Debug.Log("Cant find texture for " + key);
			}
		}
		return null;
	}

	public static GameObject GetVillageParticle(string key)
	{
		foreach (VillageParticle villageParticle in villageAssetLinker.villageParticles)
		{
			if (key == villageParticle.key)
			{
				return villageParticle.prefab;
			}
		}
		return null;
	}

	public VillagePrefabAsset GetVillagePrefabAsset(BuildingType buildingType, int buildingID)
	{
		foreach (VillagePrefabAsset villagePrefabAsset in villagePrefabAssets)
		{
			if (buildingType == villagePrefabAsset.buildingType && buildingID == villagePrefabAsset.buildingID)
			{
				return villagePrefabAsset;
			}
		}
		return null;
	}

	/// <summary>
	/// The currency type and the id must both match.
	/// </summary>
	public static Texture2D GetCurrencyItemTexture(ResourceReward.ResourceType type, int id)
	{
		foreach (CurrencyItem currencyItem in villageAssetLinker.currencyItems)
		{
			if (currencyItem.currencyType == type && currencyItem.id == id)
			{
				return currencyItem.texture;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the type-and-ID overload, a miss here is logged with the searched name.
	/// </summary>
	public VillagePrefabAsset GetVillagePrefabAsset(string buildingName)
	{
		foreach (VillagePrefabAsset villagePrefabAsset in villagePrefabAssets)
		{
			if (villagePrefabAsset.buildingName == buildingName)
			{
				return villagePrefabAsset;
			}
		}
		Debug.Log("Prefab not found, name searched: " + buildingName);
		return null;
	}
}
