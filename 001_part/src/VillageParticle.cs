using System;
using UnityEngine;

/// <summary>
/// Inspector pairing of a key with a particle prefab.
/// </summary>
[Serializable]
public class VillageParticle
{
	public string key;

	public GameObject prefab;
}
