/*
 * Owns the Applifier session and receives messages from the native side. Awake keeps it across
 * scene loads and, outside the editor, starts native init with this object's name so the native
 * side can address it. applifierLoaded then fetches the view and prepares the content the load
 * flags select. The ready callbacks set the flags that the banner, interstitial and featured games
 * components poll. pauseGame and resumeGame stop and restore time and audio.
 */
using UnityEngine;

public class ApplifierLoader : MonoBehaviour
{	
	public string applifierID;
	
	public bool loadBanner;
	public bool loadInterstitial;
	public bool loadFeaturedGames;
	public bool freeLoadedResourcesOnSceneChange;
	
	/// <summary>
	/// These are public so the display components can poll them, and in this code only the ready
	/// callbacks set them true.
	/// </summary>
	public bool isInterstitialLoaded = false;
	public bool isFeaturedGamesLoaded = false;
	public bool isBannerLoaded = false;

	private float savedTimeScale;
		
	public UnityEngine.DeviceOrientation[] supportedOrientations = { UnityEngine.DeviceOrientation.LandscapeLeft };
	
	
    public enum DeviceOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4,
        Portrait = 1,
        PortraitUpsideDown = 2,
    }
	
			
	#region void Awake()		
	public void Awake()
	{
		Debug.Log("# Applifier # Awake ");
		// Passing this component keeps its whole GameObject across scene loads, so components in
		// later scenes can still find it by tag.
		DontDestroyOnLoad(this);
		
		// Native init is skipped in the Windows and macOS editors, so there the view stays null
		// and no content is prepared.
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
		{
			ApplifierExternal._initApplifier(gameObject.name, applifierID, supportedOrientations, supportedOrientations.Length);
		}
		
	}
	#endregion
	
						
	public void OnEnable() 
	{ 
		Debug.Log("# Applifier # Enable");
		
		// pauseGame captures the time scale again, so resumeGame restores the value current at the
		// pause. For example, 1 is saved there, pauseGame sets 0 and resumeGame sets 1 again.
		savedTimeScale = Time.timeScale;
		// On Android, content is prepared only from applifierLoaded, because the view object does
		// not exist before that callback. Elsewhere it is prepared here once the view exists, which
		// it never does in the editor, where Awake skips the native init.
		if (Application.platform != RuntimePlatform.Android && ApplifierExternal.applifier != null)
		{
			prepareContent();
		}
    	
	}
	
	/// <summary>
	/// Each load flag is checked on its own, so any subset of the three kinds of content may be
	/// prepared.
	/// </summary>
	private void prepareContent()
	{
		Debug.Log("# Applifier # prepareContent");
		if (loadBanner)
		{
			prepareBanner();
		}
		
		if (loadInterstitial)
		{
			prepareInterstitial();
		}
		
		if (loadFeaturedGames)
		{
			prepareFeaturedGames();
		}
	}
	
	#region Game can call this method.
	public void prepareBanner()
	{
		ApplifierExternal._prepareBanner();
	}
	
	public void prepareFeaturedGames()
	{
		ApplifierExternal._prepareFeaturedGames();
	}
	
	public void prepareInterstitial()
	{
		ApplifierExternal._prepareInterstitial();
	} 
	
	public void showBanner(int x, int y)
	{
		ApplifierExternal._showBanner(x, y);
	}
	
	public void showInterstitial()
	{
        ApplifierExternal._showInterstitial();
	}
	
	public void showFeaturedGames()
	{
        ApplifierExternal._showFeaturedGames();
	}
	#endregion
	
	#region Methods that Applifier calls from the native side.
	public void bannerReady()
	{
		isBannerLoaded = true;
	}
	
	public void interstitialReady()
	{
		isInterstitialLoaded = true;
	}
	
	public void featuredGamesReady()
	{
		isFeaturedGamesLoaded = true;
	}
		
	/// <summary>
	/// This must run before any prepare or show call, because it stores the view those calls are
	/// sent to.
	/// </summary>
	public void applifierLoaded()
	{
		ApplifierExternal._getApplifierView();
        prepareContent();
	}

	public void dummyFunction()
	{
		WWW www = new WWW("http://www.applifier.com");
        string deviceID = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("WWW is " + www + " Device id is " + deviceID);
	}
	
	public void pauseGame()
    {
        Debug.Log("Pause game. Setting timeScale to 0");
        AudioListener.pause = true;
        // If pauseGame runs twice before resumeGame, the second call saves 0, and resumeGame then
        // restores 0.
        savedTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public void resumeGame()
    {
        Debug.Log("Resume called, unity3d side. Saved time scale " + savedTimeScale);
        Time.timeScale = savedTimeScale;
        AudioListener.pause = false;
    }
	#endregion


	
	#region Native calls
	public void hideView()
	{
		ApplifierExternal._hideView();
	}
	#endregion
	
	/// <summary>
	/// Only the interstitial and featured games flags are cleared here, and native resources are
	/// freed only when freeLoadedResourcesOnSceneChange is set.
	/// </summary>
	public void OnDestroy() 
	{
		isInterstitialLoaded = false;
		isFeaturedGamesLoaded = false;
		
		if (freeLoadedResourcesOnSceneChange)
		{
			ApplifierExternal._freeResources();
		}
    }
}
