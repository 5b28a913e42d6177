/*
 * Bridges to the Android Java side through JNI wrappers. _initApplifier creates the helper object
 * and gives it the name of the Unity object for callbacks, the current activity and the ID. The
 * view object in applifier is fetched later by _getApplifierView, which ApplifierLoader calls from
 * its applifierLoaded callback. Every prepare, show and hide call goes to that view, so it must be
 * fetched first.
 */
using UnityEngine;

public class ApplifierExternal
{
	public static AndroidJavaObject applifier;

	public static AndroidJavaObject applifierUnity;

	#region static void _initApplifier(string gameObjectName, string applifierID, DeviceOrientation[] supportedOrientations, int orientationsTotal)
	public static void _initApplifier(string gameObjectName, string applifierID, UnityEngine.DeviceOrientation[] supportedOrientations, int orientationsTotal)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		applifierUnity = new AndroidJavaObject("com.applifier.android.discovery.Unity3DHelper");
		applifierUnity.Call("init", gameObjectName, activity, applifierID);
	}
	#endregion

	#region static void _showBanner(int x, int y)
	public static void _showBanner(int x, int y)
	{
		// Both sizes are -1, so the layout fills its parent, and gravity 0 leaves the margins to
		// set the offset. For example, x 85 and y 15 place the banner 85 from the left and 15 from
		// the top.
		AndroidJavaObject layoutParams = new AndroidJavaObject("android/widget/FrameLayout$LayoutParams", -1, -1); // FILL_PARENT is -1. WRAP_CONTENT is -2
		layoutParams.Set<int>("topMargin", y);
		layoutParams.Set<int>("leftMargin", x);
		layoutParams.Set<int>("gravity", 0);
		applifier.Call("showBanner", layoutParams);
	}
	#endregion

	#region static void _prepareBanner()
	public static void _prepareBanner()
	{
		applifier.Call("prepareBanner");
	}
	#endregion

	#region static void _prepareInterstitial()
	public static void _prepareInterstitial()
	{
		applifier.Call("prepareInterstitial");
	}
	#endregion

	#region static void _prepareFeaturedGames()
	public static void _prepareFeaturedGames()
	{
		applifier.Call("prepareFeaturedGames");
	}
	#endregion
	

	#region static bool _showInterstitial()
	public static bool _showInterstitial()
	{
		// This returns the bool from the Java method, and ApplifierLoader discards it.
		return applifier.Call<bool>("showInterstitial");
	}
	#endregion

	#region static bool _showFeaturedGames()
	public static bool _showFeaturedGames()
	{
		return applifier.Call<bool>("showFeaturedGames");
	}
	#endregion
	
	#region static void _hideView()
	public static void _hideView()
	{
		applifier.Call("hide");
	}
	#endregion

	#region static void _freeResources()
	public static void _freeResources()
	{
	}
	#endregion
	
	#region static void _getApplifierView()
	public static void _getApplifierView()
	{
		Debug.Log("Getting ApplifierView from Java side");
		// This replaces the static view reference that every later prepare, show and hide call is
		// sent to.
		applifier = applifierUnity.Call<AndroidJavaObject>("getApplifierView");
	}
	#endregion
}
