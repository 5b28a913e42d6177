/*
 * Holds one server reply: Parse reads nine header values (error code, server time in ms, currency,
 * premium currency, xp, level, world map position and two 0/1 flags) and keeps every later value
 * in values.
 */
using UnityEngine;
using System;

public class Response
{
	public int account;
	public int errorCode;
	public long currentTimeMillis;
	public int currency;
	public int premiumCurrency;
	public int xp;
	public int userLevel;
	public int worldMapPosition;
	public bool inConstruction;
	public bool messageWaiting;
	public string[] values;
	
	public Area[] areas;
	public Building[] buildings;
	public Resourc[] resources;
	public Combat combat;
	
	public QuestState[] quests;
	public Parameter[] parameters;
	
	public int buildingid;
	
	public int combatid;
	
	public int tutorialid;

	public string xml;
	
	public Response()
	{
		// A default reply carries the single payload value "0" and leaves all header fields at
		// zero.
		values = new string[] { "0" };
	}
	
	public Response(string[] values)
	{
		Parse(values);
	}
	
	public void DebugPrint()
	{
		Debug.Log("errorCode: " + errorCode);
		Debug.Log("currentTimeMillis: " + currentTimeMillis);
		Debug.Log("currency: " + currency);
		Debug.Log("premiumCurrency: " + premiumCurrency);
		Debug.Log("xp: " + xp);
		Debug.Log("userLevel: " + userLevel);
		Debug.Log("worldMapPosition: " + worldMapPosition);
		Debug.Log("inConstruction: " + inConstruction);
		Debug.Log("messageWaiting: " + messageWaiting);
	}
	
	public void Parse(string[] values)
	{
		try
		{
			int i = 0;

			errorCode = int.Parse( values[i++] );
			currentTimeMillis = long.Parse( values[i++] );
			currency = int.Parse( values[i++] );
			premiumCurrency = int.Parse( values[i++] );
			xp = int.Parse( values[i++] );
			userLevel = int.Parse( values[i++] );
			worldMapPosition = int.Parse( values[i++] );
			// A flag is true only for "1"; "0" or "2" give false, and a non-number throws.
			inConstruction = int.Parse( values[i++] ) == 1;
			messageWaiting = int.Parse( values[i++] ) == 1;

			this.values = new string[ values.Length - i ];

			for( int j = i; j < values.Length; ++j )
			{
				this.values[j - i] = values[j];
			}
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.ToString());
		}
	}
}
