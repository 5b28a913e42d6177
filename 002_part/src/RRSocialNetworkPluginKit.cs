/*
 * Forwards Facebook, Twitter and email requests from Unity to Java classes of an Android plugin
 * through AndroidJavaClass and AndroidJavaObject. Each post or mail method first calls init, which
 * hands the current Unity activity to the Java manager's static Init, then makes its own Java
 * call. The Java wrappers are created in using blocks, so their references are released after each
 * call. Product only holds an ID, title, description and price.
 */
using UnityEngine;


public class Product  {

	public Product(string _ID,  string _Title, string _Description, double _Price){
		ID = _ID;
		Title = _Title;
		Description = _Description;
		Price = _Price;
	}
	public string ID {
		get;
		set;
	}
	public string Title {
		get;
		set;
	}
	public string Description {
		get;
		set;
	}
	public double Price {
		get;
		set;
	}
}

public class RRSocialNetworkPluginKit : System.IDisposable
{
	//=======================================================================
	// Attributes
	//=======================================================================
	private static bool inited = false;
	
	void System.IDisposable.Dispose()
	{
	}

	//=======================================================================
	// Functions
	//=======================================================================
	public static void init()
	{
		using (AndroidJavaClass jSocialNetworkManager = new AndroidJavaClass(SNPluginCONST.PLUGIN_PKG + ".SocialNetworkManager"))
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			// Unity exposes the running Android activity as the static currentActivity field of
			// UnityPlayer.
			using(AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jSocialNetworkManager.CallStatic("Init",currentActivity);
				inited = true;
			}
		}
		
	}
	
	public static void postToFacebookWall(string fbMessage)
	{
		init();
		// The message reaches Java through the static FB_POST_MSG field, because PostToFacebook
		// below is called without arguments.
		using (AndroidJavaObject jSocialNetworkManager = new AndroidJavaObject(SNPluginCONST.PLUGIN_PKG +".SocialNetworkManager"))
		{
			jSocialNetworkManager.SetStatic<string>("FB_POST_MSG" , fbMessage);
		}
		
		using (AndroidJavaObject jActivity  = new AndroidJavaObject(SNPluginCONST.PLUGIN_PKG +".RRAndroidPluginActivity"))
		{
			jActivity.CallStatic("PostToFacebook");
		}
	}
	
	
	public static void postToTwitter(string tweetmsg)
	{
		init();
		using (AndroidJavaClass jSocialNetworkManager = new AndroidJavaClass(SNPluginCONST.PLUGIN_PKG + ".SocialNetworkManager"))
		{
			jSocialNetworkManager.CallStatic("twitterPostToWall",tweetmsg);
		}
	}
	
	public static void sendMail(string subject,string body)
	{
		init();
		using (AndroidJavaClass jSocialNetworkManager = new AndroidJavaClass(SNPluginCONST.PLUGIN_PKG + ".SocialNetworkManager"))
		{
			jSocialNetworkManager.CallStatic("sendEmail",subject,body);
		}
	}
}
