/*
 * Serializable pairing of a resource type with an amount; the empty constructor lets serializers
 * create instances.
 */
using UnityEngine;
using System;

[Serializable]
public class Resource
{
	public ResourceReward.ResourceType resourceType;
	public int amount;
	
	public Resource(){}
	
	public Resource(ResourceReward.ResourceType resourceType, int amount)
	{
		this.resourceType = resourceType;
		this.amount = amount;
	}
}
