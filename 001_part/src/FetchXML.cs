/*
 * Deserializes an XML document into the requested type with XmlSerializer, either over HTTP from
 * the server or from a Unity Resources text asset; Fetch picks the source by checkXMLFromServer,
 * and both paths log the load time in milliseconds.
 */
using UnityEngine;
using System.Xml.Serialization; 
using System.IO;
using System.Xml;
using System.Xml.Schema;

public class FetchXML
{
	/// <summary>
	/// Base URL is the GAME_SERVER_URL environment variable plus "xml/", or a fixed default when
	/// the variable is unset.
	/// </summary>
	public static string xmlUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") is string serverUrl ? serverUrl + "xml/" : "http://xmlservice.example/xml/";
    private static bool checkXMLFromServer = true;
	
	private static string GetXmlUrl(string filename)
    {
		// Files sit in a per-test-group folder: group g and name "units" give xmlUrl + "g/units",
		// and FetchFromServer then appends ".xml".
		Debug.Log(xmlUrl + Account.TestGroup + "/" + filename);
        return xmlUrl + Account.TestGroup + "/" + filename;
	}
    public static T1 Fetch <T1>(string xmlName)
    {
        if (checkXMLFromServer)
        {
            return FetchFromServer<T1>(xmlName);
        }
        else
        {
            return FetchFromLocal<T1>(xmlName);
        }
	}
	private static T1 FetchFromServer <T1>(string xmlName)
	{
		ulong startTime = TimeHandler.CurrentMilliseconds;
		XmlSerializer newSerializer;
		T1 result;
		using (XmlReader newReader = XmlReader.Create(GetXmlUrl(xmlName) + ".xml"))
		{
			newSerializer = new XmlSerializer(typeof(T1));
			result = (T1)newSerializer.Deserialize( newReader );
		}
		Debug.Log("Fetching " + xmlName + " took " + ( TimeHandler.CurrentMilliseconds - startTime ) + " ms" );
		return result;
	}
	private static T1 FetchFromLocal <T1>(string xmlName)
	{
		ulong startTime = TimeHandler.CurrentMilliseconds;
		XmlSerializer newSerializer;
		// The asset is looked up by its bare name without extension; if none exists,
		// Resources.Load returns null and reading textAsset.text throws.
		TextAsset textAsset = (TextAsset)Resources.Load(xmlName, typeof(TextAsset));
		StringReader newReader = new StringReader(textAsset.text);
		newSerializer = new XmlSerializer(typeof(T1));
		T1 result = (T1)newSerializer.Deserialize( newReader );
		Debug.Log("Fetching locally " + xmlName + " took " + ( TimeHandler.CurrentMilliseconds - startTime ) + " ms" );
		return result;
	}
}
