/*
 * Wraps Unity's Debug.Log, LogWarning and LogError so messages reach the console only in the
 * Windows editor, or anywhere once writeLog is true.
 */
using UnityEngine;
public class DebugLogger
{
	private static bool writeLog = false;
	
	public static void Log( string msg )
	{
		if( Application.platform == RuntimePlatform.WindowsEditor || writeLog )
			Debug.Log( msg );
	}
	public static void LogWarning( string msg )
	{
		if( Application.platform == RuntimePlatform.WindowsEditor || writeLog )
			Debug.LogWarning( msg );
	}
	public static void LogError( string msg )
	{
		if( Application.platform == RuntimePlatform.WindowsEditor || writeLog )
			Debug.LogError( msg );
	}
}
