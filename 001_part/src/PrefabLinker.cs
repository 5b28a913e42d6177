/*
 * Keeps an Inspector-serializable list of PrefabInfo records and finds one by key with a linear
 * scan. PrefabInfo bundles a key with a game object, two textures, a combat house and a unit
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;

//Holds prefab references by key. Used on the prefab cat object for easy access to prefabs.
public class PrefabLinker : MonoBehaviour {
    public List<PrefabInfo> prefabs = new List<PrefabInfo>();

    public PrefabInfo GetPrefabInfo(string key) {
        // The first entry with an equal key wins, so later duplicates are never returned.
        foreach (PrefabInfo prefabInfo in prefabs) {
            if (prefabInfo.key == key)
                return prefabInfo;
        }
        // Callers must handle null when no key matches.
        return null;
    }

    /// <summary>
    /// Appends without checking for an existing key; a duplicate stays hidden behind the earlier
    /// entry.
    /// </summary>
    void AddPrefabInfo(string key, GameObject gameObject, Texture2D icon, Texture2D visualObject, GameObject combatHouse, GameObject unitPrefab) {
        prefabs.Add(new PrefabInfo(key, gameObject, icon, visualObject, combatHouse, unitPrefab));
    }
}

[System.Serializable]
public class PrefabInfo {
    public string key;
    public GameObject gameObject;
    public Texture2D icon;
    public Texture2D visualObject;
    public GameObject combatHouse;
    public GameObject unitPrefab;

    public PrefabInfo(string key, GameObject gameObject, Texture2D icon, Texture2D visualObject, GameObject combatHouse, GameObject unitPrefab) 
    {
        this.key = key;
        this.gameObject = gameObject;
        this.icon = icon;
        this.visualObject = visualObject;
        this.combatHouse = combatHouse;
        this.unitPrefab = unitPrefab;
    }
}
