using System;
using UnityEngine;

/// <summary>
/// Icon shown for one resource type.
/// </summary>
[Serializable]
public class VillageResourceIcon
{
	public ResourceReward.ResourceType type;

	public Texture2D texture;
}
