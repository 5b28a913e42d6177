/*
 * Serializable link between a numeric unit id and its icon texture.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon
{
	public int unitID;
	public Texture2D texture;
}
