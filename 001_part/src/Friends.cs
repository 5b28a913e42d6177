/*
 * Keeps the friend list in memory and persists it as friendsInformation.xml in Unity's persistent
 * data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class Friends
{
	private static List<FriendInformation> friendInformations = new List<FriendInformation>();

	/// <summary>
	/// If the file exists, its contents replace the list. Otherwise the current list, empty on
	/// first run, is written out as indented ASCII XML to create the file, so a later call reads it
	/// back.
	/// </summary>
	public static void LoadData()
	{
		if (File.Exists(Application.persistentDataPath + "/friendsInformation.xml"))
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<FriendInformation>));
			using (FileStream streamToRead = new FileStream(Application.persistentDataPath + "/friendsInformation.xml", FileMode.Open))
			{
				friendInformations = (List<FriendInformation>)xmlSerializer.Deserialize(streamToRead);
			}
			return;
		}
		XmlSerializer writeSerializer = new XmlSerializer(typeof(List<FriendInformation>));
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Indent = true;
		xmlWriterSettings.Encoding = Encoding.ASCII;
		XmlWriter xmlWriter = XmlWriter.Create(Application.persistentDataPath + "/friendsInformation.xml", xmlWriterSettings);
		writeSerializer.Serialize(xmlWriter, friendInformations);
		xmlWriter.Close();
	}

	public static List<FriendInformation> GetFriends()
	{
		return friendInformations;
	}
}
