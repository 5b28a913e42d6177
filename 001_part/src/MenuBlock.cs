/*
 * Maps each buildable factory kind to its icon, its village prefab and its combat prefab. Start
 * calls FillLists, which appends the inspector-assigned assets to parallel lists in MenuComponents
 * order. An enum value cast to int therefore indexes all three lists. The lookups return a
 * fallback texture or prefab when a slot is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MenuBlock : MonoBehaviour {

	/// <summary>
	/// These values must stay in the same order that FillLists adds entries, because the getters
	/// index the lists by each value's integer.
	/// </summary>
	public enum MenuComponents{FootmanFactory, ArcherFactory, BallistaFactory, 
		ZombieFactory, TankZombieFactory, NecromancerFactory};

	public Texture footManFactoryIcon;
	public Texture archerFactoryIcon;
	public Texture ballistaFactoryIcon;
	public Texture zombieFactoryIcon;
	public Texture tankZombieFactoryIcon;
	public Texture necromancerFactoryIcon;
	public Texture noneTexture;

	private List<Texture> icons = new List<Texture>();

  public GameObject cFootmanFactoryPrefab;
  public GameObject cArcherFactoryPrefab;
  public GameObject cBallistaFactoryPrefab;
  public GameObject cZombieFactoryPrefab;
  public GameObject cTankZombieFactoryPrefab;
  public GameObject cNecromancerFactoryPrefab;


  public GameObject footmanFactoryPrefab;
	public GameObject archerFactoryPrefab;
	public GameObject ballistaFactoryPrefab;
	public GameObject zombieFactoryPrefab;
	public GameObject tankZombieFactoryPrefab;
	public GameObject necromancerFactoryPrefab;

  public GameObject nonePrefab;

  public List<GameObject> combatPrefabs = new List<GameObject>();
  public List<GameObject> villagePrefabs = new List<GameObject>();

	public List<int> prices = new List<int>();
	public List<int> combatPrices = new List<int>();





	// Use this for initialization
	void Start () {
    FillLists();
	}

  /// <summary>
  /// The lists must be empty before this runs, because entries are appended and the getters read
  /// indices 0 to 5. A getter called before Start finds an empty list and throws
  /// ArgumentOutOfRangeException.
  /// </summary>
  public void FillLists(){
    icons.Add (footManFactoryIcon);
    icons.Add (archerFactoryIcon);
		icons.Add (ballistaFactoryIcon);
		icons.Add (zombieFactoryIcon);
		icons.Add (tankZombieFactoryIcon);
		icons.Add (necromancerFactoryIcon);

    combatPrefabs.Add (cFootmanFactoryPrefab);
    combatPrefabs.Add (cArcherFactoryPrefab);
    combatPrefabs.Add (cBallistaFactoryPrefab);
    combatPrefabs.Add (cZombieFactoryPrefab);
    combatPrefabs.Add (cTankZombieFactoryPrefab);
    combatPrefabs.Add (cNecromancerFactoryPrefab);

    villagePrefabs.Add (footmanFactoryPrefab);
    villagePrefabs.Add (archerFactoryPrefab);
    villagePrefabs.Add (ballistaFactoryPrefab);
    villagePrefabs.Add (zombieFactoryPrefab);
    villagePrefabs.Add (tankZombieFactoryPrefab);
    villagePrefabs.Add (necromancerFactoryPrefab);

    prices.Add (50);
    prices.Add(150);
    prices.Add (300);

    combatPrices.Add (100);
    combatPrices.Add (200);
    combatPrices.Add (350);

  }

  /// <summary>
  /// A null slot, meaning an unassigned inspector field, falls back to noneTexture. For example,
  /// ZombieFactory reads index 3.
  /// </summary>
  public Texture GetTexture(MenuComponents component){
    if(icons[(int)component] != null){
      return icons[(int)component];
    }else{
      return noneTexture;
    }
  }

  public GameObject GetVillagePrefab(MenuComponents component){
    if (villagePrefabs [(int)component] != null) {
      return villagePrefabs [(int)component];
    }else{
      return nonePrefab;
    }
  }

  /// <summary>
  /// Uses the same fallback rule as the village lookup, returning nonePrefab when the combat slot
  /// is null.
  /// </summary>
  public GameObject GetCombatPrefab(MenuComponents component){
    if (combatPrefabs [(int)component] != null) {
      return combatPrefabs [(int)component];
    }else{
      return nonePrefab;
    }
  }

  public int GetPrice(MenuComponents component){
    return 0;
  }

  public int GetCombatPrice(MenuComponents component){
    return 0;
  }
}
