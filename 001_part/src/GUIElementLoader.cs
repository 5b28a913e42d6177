/*
 * Loads GUI element layouts from an XML text resource and returns them by elementID.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class GUIElementLoader
{
	public enum Anchor : byte
	{
		leftTop = 0,
		leftBottom = 1,
		rightTop = 2,
		rightBottom = 3
	}

	private static List<GUIElementInformation> guiElementInformations = new List<GUIElementInformation>();

	private static bool isDataLoaded = false;

	/// <summary>
	/// Picks guiInformationX800 when the screen is exactly 800 pixels wide and guiInformation
	/// otherwise. Resources.Load returns null for a missing resource, so reading its text would
	/// throw. Each call reloads and replaces the whole list.
	/// </summary>
	public static void LoadData()
	{
		TextAsset textAsset = null;
		if (Screen.width == 800)
		{
			textAsset = (TextAsset)Resources.Load("guiInformationX800", typeof(TextAsset));
		}
		else
		{
			textAsset = (TextAsset)Resources.Load("guiInformation", typeof(TextAsset));
		}
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<GUIElementInformation>));
		StringReader textReader = new StringReader(textAsset.text);
		guiElementInformations = (List<GUIElementInformation>)xmlSerializer.Deserialize(textReader);
		textReader.Close();
		isDataLoaded = true;
	}

	/// <summary>
	/// Returns null until LoadData has run and when no element matches; with duplicate IDs the
	/// first match wins.
	/// </summary>
	public static GUIElementInformation GetElement(string handle)
	{
		if (isDataLoaded)
		{
			foreach (GUIElementInformation guiElementInformation in guiElementInformations)
			{
				if (guiElementInformation.elementID == handle)
				{
					return guiElementInformation;
				}
			}
		}
		return null;
	}
}
