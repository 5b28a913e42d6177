using System.Runtime.InteropServices;
using UnityEngine;


public class EtceteraTwoBinding
{
#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void _etceteraTwoStartListeningForExternalScreens( int targetFPS );

	[DllImport("__Internal")]
	private static extern void _etceteraTwoStopScreenMirroring();

	[DllImport("__Internal")]
	private static extern void _etceteraTwoSetExternalScreenMirroringBackgroundColor( uint color );

	[DllImport("__Internal")]
	private static extern void _etceteraTwoSetExternalScreenMirroringScale( float scale );

	[DllImport("__Internal")]
	private static extern void _etceteraTwoScheduleLocalNotification( int secondsFromNow, string text, string action, int badgeCount, string sound, string launchImage );

	[DllImport("__Internal")]
	private static extern void _etceteraTwoCancelAllLocalNotifications();

	[DllImport("__Internal")]
	private static extern void _etceteraTwoPlayMovie( string urlOrFilename, bool showControls, bool supportLandscape, bool supportPortrait );

	[DllImport("__Internal")]
	private static extern bool _etceteraTwoIsJailBroken();

	[DllImport("__Internal")]
	private static extern bool _etceteraTwoIsInfoPlistPatched();

	[DllImport("__Internal")]
	private static extern bool _etceteraTwoIsCracked( long filesize );

	[DllImport("__Internal")]
	private static extern bool _etceteraTwoLogInfoPlistFileSize();

	[DllImport("__Internal")]
	private static extern string _etceteraTwoGetInfoPlistValue( string key );

	[DllImport("__Internal")]
	private static extern bool _etceteraTwoAddSkipBackupAttribute( string filePath );
#endif


	public static void startListeningForExternalScreens( int targetFPS )
	{
	}


	/// <summary>
	/// Stops screen mirroring. This also stops the tvOut from listening for external displays so a call to startListeningForExternalScreens will be required to start mirroring again.
	/// </summary>
	public static void stopScreenMirroring()
	{
	}


	/// <summary>
	/// Sets the external screen mirroring background color.
	/// </summary>
	public static void setExternalScreenMirroringBackgroundColor( uint color )
	{
	}


	/// <summary>
	/// Sets the external screen mirroring scale.
	/// </summary>
	/// <param name="scale">External screen scale.</param>
	public static void setExternalScreenMirroringScale( float scale )
	{
	}


	/// <summary>
	/// Schedules a local notification that will fire x seconds in the future. If the app is running a popup will be shown, however if the app is in the background the notification will appear to the user as they will expect it.
	/// </summary>
	/// <param name="secondsFromNow">Seconds from now to delay the notification. When 0 the notification is delivered immediately.</param>
	/// <param name="text">The text to be displayed to the user.</param>
	/// <param name="action">Text to be displayed on the action button and will appear as Launch *action*.</param>
	public static void scheduleLocalNotification( int secondsFromNow, string text, string action )
	{
		Debug.Log( "Local notification in " + secondsFromNow + " seconds: " + text );
	}
	
	
	/// <summary>
	/// Schedules a local notification that will fire x seconds in the future. If the app is running a popup will be shown, however if the app is in the background the notification will appear to the user as they will expect it.
	/// </summary>
	/// <param name="secondsFromNow">Seconds from now to delay the notification. When 0 the notification is delivered immediately.</param>
	/// <param name="text">The text to be displayed to the user.</param>
	/// <param name="action">Text to be displayed on the action button and will appear as Launch *action*.</param>
	/// <param name="badgeCount">Sets the current badgeCount for the app along with the scheduled local notification. When 0 the badge count will not be incremented.</param>
	public static void scheduleLocalNotification( int secondsFromNow, string text, string action, int badgeCount )
	{
		Debug.Log( "Local notification in " + secondsFromNow + " seconds: " + text );
	}


	/// <summary>
	/// Schedules a local notification that will fire x seconds in the future. If the app is running a popup will be shown, however if the app is in the background the notification will appear to the user as they will expect it.
	/// </summary>
	/// <param name="secondsFromNow">Seconds from now to delay the notification. When 0 the notification is delivered immediately.</param>
	/// <param name="text">The text to be displayed to the user.</param>
	/// <param name="action">Text to be displayed on the action button and will appear as Launch *action*.</param>
	/// <param name="badgeCount">Sets the current badgeCount for the app along with the scheduled local notification. When 0 the badge count will not be incremented.</param>
	/// <param name="sound">The name of the sound file that will be played when delivering the notification.</param>
	/// <param name="launchImage">The image file that will be shown to the user when the notification is delivered.</param>
	public static void scheduleLocalNotification( int secondsFromNow, string text, string action, int badgeCount, string sound, string launchImage )
	{
		Debug.Log( "Local notification in " + secondsFromNow + " seconds: " + text );
	}


	/// <summary>
	/// Cancels all scheduled local notifications.
	/// </summary>
	public static void cancelAllLocalNotifications()
	{
	}


	/// <summary>
	/// Plays a movie from the Resources folder or from a url.
	/// </summary>
	/// <param name='urlOrFilename'>Url or Filename of the video file.  If it's just a filename the app will look in the Resources folder for it.</param>
	/// <param name='showControls'>If set to <c>true</c> show built in conrols.</param>
	/// <param name='supportLandscape'>If set to <c>true</c> play movie in landscape mode.</param>
	/// <param name='supportPortrait'>If set to <c>true</c> play movie in portrait mode.</param>
	public static void playMovie( string urlOrFilename, bool showControls, bool supportLandscape, bool supportPortrait )
	{
	}


	// #########################################################
	// Piracy checks
	// Jailbreak Check
	// Info.plist check
	// Cracked Check
	public static bool isJailBroken()
	{
		return false;
	}
	
	public static bool isInfoPlistPatched()
	{
		return false;
	}

	public static bool isCracked()
	{
		return false;
	}
	
	public static bool isCracked( long filesize )
	{
		return false;
	}
	
	public static bool logInfoPlistFileSize()
	{
		return false;
	
	}
	
	public static string getInfoPlistValue( string key )
	{
		return string.Empty;
	}


	//
	// iCloud Utils
	//
	// Use this to add the DoNotBackup attribute to any file saved outside of the Applications Document and Library/Cache directories
	public static bool addSkipBackupAttribute( string filePath )
	{
		return false;
	}

}
