/*
 * Holds two float coordinates in a serializable class.
 */
using System;
[Serializable]
public class SerializeableVector2
{
	public float x,y;
	
	public SerializeableVector2(){}
	
	public SerializeableVector2(float _x, float _y)
	{
		x = _x;
		y = _y;
	}
}
