/*
 * Reports whether XML is checked from the server: in the Windows or macOS editor it reads the flag
 * on the EditorRuntimeConfigurations object's ConfigEditorLink, and elsewhere it is always true.
 */
using UnityEngine;

public class ConfigEditorLink : MonoBehaviour {
	
	public bool checkXMLFromServer               = true;
	
	public static bool CheckXMLFromServer
	{
		get
		{
			if(Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXEditor)
			{
				return GameObject.Find("EditorRuntimeConfigurations").GetComponent<ConfigEditorLink>().checkXMLFromServer;
			}
			else
			{
				return true;
			}
		}
	}
}
