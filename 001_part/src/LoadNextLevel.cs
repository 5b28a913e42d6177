/*
 * Drives the startup loading scene: it posts device tracking info once, downloads the
 * streamed-scene bundle on iOS, then uses successive OnGUI calls to run the data load one step at
 * a time while a progress bar advances, and finally loads the village level. OnGUI is the state
 * machine; showNoInternet, scenesDownloaded, loadingProgress and everythingLoaded are shared
 * between it, the coroutines and the error screen. An exception in a load step, a failed download
 * or lost reachability switches to the connection error screen, whose Refresh button restarts the
 * load from step 0.
 */
using UnityEngine;
using System.Collections;

public class LoadNextLevel : MonoBehaviour {
	public string levelToLoad;
	public Texture2D noConnectionOrc;
	public Texture2D acceptButton;
	public LoadingScreenScript loadingScreen;
	public GUISkin skin;
	
	/// <summary>
	/// Set by every failure path; while true, OnGUI draws only the error screen and runs no load
	/// step.
	/// </summary>
	private bool showNoInternet;
	private bool villageLoaded;
	/// <summary>
	/// Counts OnGUI passes before loading; load steps begin only after currentFrame has passed
	/// loadOnFrame, that is after four passes.
	/// </summary>
	private int currentFrame;
	private int loadOnFrame = 3;
	/// <summary>
	/// Index of the next LoadXmls step, 0 to 8; it reaches 9 once all steps are done, and it also
	/// drives the progress bar.
	/// </summary>
	private int loadingProgress;
	private bool everythingLoaded;
	public Rect deploymentRectangle;
	public ProgressBar deploymentBar;
	private string googleAnalyticsUA = "UA-XXXXXXXX-X"; 
	
	private bool scenesDownloaded;
	
	private static string serverUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
	/// <summary>
	/// Each URL is GAME_SERVER_URL plus a fixed path, or a fixed default host when the variable is
	/// unset.
	/// </summary>
	private string versionURL = serverUrl != null ? serverUrl + "StreamedAssets/version.html" : "http://web.example/StreamedAssets/version.html";
	private string downloadURL = serverUrl != null ? serverUrl + "StreamedAssets/" : "http://static.example/StreamedAssets/";
	private string trackingUrl = serverUrl != null ? serverUrl + "tracking/login" : "http://tracking.example/tracking/login";
	private WWW sceneDownloader;
	
	void Awake () 
	{
		// With layout off, OnGUI is not called for layout events, and GUILayout calls cannot be
		// used in it.
		useGUILayout = false;
		GUIScaleHelper.Initialize(new Vector2(Screen.width, Screen.height));
		
		FlurryAgent.Instance.setReportLocation(false);
		FlurryAgent.Instance.setLogEnabled(true);
		FlurryAgent.Instance.setUserID(System.Environment.MachineName);
		FlurryAgent.Instance.setContinueSessionMillis(20000);
	}
	void Start () 
	{
	
		// Bar is two thirds of the screen wide, centred, at 61% of the height and 1/20 of it tall;
		// for 960x640, x=160, width=640, y≈390, height=32.
		deploymentRectangle = new Rect((Screen.width - Screen.width/3 * 2)/2, Screen.height * 0.61f, Screen.width/3 * 2, Screen.height/20);
		
		loadingProgress = 0;
		deploymentBar = new ProgressBar();
		deploymentBar.area = deploymentRectangle;
		deploymentBar.currentValue = 0;
		deploymentBar.display = true;
		deploymentBar.drawBackground = true;
		deploymentBar.SetFillColor(new Color(0.91764706f, 0.61960787f, 0.101960786f, 1));

		StartCoroutine(SendTrackingInfo());
		
		// Only iPhone builds fetch the streamed scenes; elsewhere the flag is set at once so the
		// village load is not held back.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			StartCoroutine(DownloadScenes("Streamed_Levels_iPhone.unity3d"));
		else
			scenesDownloaded = true;
	}
	
	private IEnumerator DownloadScenes(string file)
	{		
		// A failed or non-integer version response is treated as no connection, and the download
		// is not tried until Refresh starts this again.
		WWW versionWWW = new WWW(versionURL);
		yield return versionWWW;
		int version = 1;
		if(versionWWW.error != null || !int.TryParse(versionWWW.text, out version))
		{
			Debug.Log(versionWWW.error);
			showNoInternet = true;
			yield break;
		}
		// The version number picks both the folder and the cache version, so a cached bundle is
		// reused until the server reports a new number; version 7 gives downloadURL +
		// "7/Streamed_Levels_iPhone.unity3d".
		string versionString = version.ToString() + "/";
	
		sceneDownloader = WWW.LoadFromCacheOrDownload(downloadURL + versionString + file, version);

		yield return sceneDownloader;
		
		if(sceneDownloader.error != null)
		{
			Debug.Log(sceneDownloader.error);
			showNoInternet = true;
			yield break;			
		}
		
		// Reading assetBundle loads the bundle; only after that does scenesDownloaded let OnGUI
		// start the village load.
		AssetBundle assets = sceneDownloader.assetBundle;
		
		Debug.Log(assets.name + " loaded.");
		
		scenesDownloaded = true;
	}
	
	private IEnumerator SendTrackingInfo()
	{
		bool sendInfo = false;
		string udid = string.Empty;
		string platform = string.Empty;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			udid = SystemInfo.deviceUniqueIdentifier;
			platform = "ios";
			sendInfo = true;
		}
		if(Application.platform == RuntimePlatform.Android)
		{
			udid = SystemInfo.deviceUniqueIdentifier;
			platform = "android";
			sendInfo = true;
		}
		// Only iOS and Android get here; the form is posted and awaited, but the response is not
		// checked.
		if(sendInfo)
		{
			var form = new WWWForm();
		    form.AddField("udid", udid);
			form.AddField("platform", platform);
		
			WWW www = new WWW(trackingUrl, form);
			yield return www;
		
			Debug.Log("Tracking information sent: " + udid + ";" + platform);
		}
	}
	
	/// <summary>
	/// OnGUI calls this once per pass with loadingProgress, so steps 0 to 8 run in order over nine
	/// passes, and any other index does nothing. Progress is raised before each data load, so a
	/// step that throws has already counted; Refresh sets it back to 0.
	/// </summary>
	public void LoadXmls(int i)
	{
		if(i == 0)
		{
			ServerCall.LoginThreaded();
			loadingProgress++;
			
			CombatConfigurations.LoadData();
		}
		else if(i == 1)
		{
			loadingProgress++;
			ResourceBuildings.LoadData();
		}
		else if(i == 2)
		{
			loadingProgress++;
			UnitBuildings.LoadData();
		}
		else if(i == 3)
		{
			loadingProgress++;
			Decorations.LoadData();
		}
		else if(i == 4)
		{
			loadingProgress++;
			PlayerLevels.LoadData();
		}
		else if(i == 5)
		{
			loadingProgress++;
			QuestSystem.LoadQuestsStatic();
		}
		else if(i == 6)
		{
			loadingProgress++;
			CombatUnitInformations.LoadData();
		}
		else if(i == 7)
		{
			loadingProgress++;
			
			BuyableProducts.Load();
		}
		else if(i == 8)
		{
			// Last step: SetupFlurry reads the account currency, premium amount and level, and
			// then everythingLoaded ends the load.
			SetupFlurry();
			loadingProgress++;
			everythingLoaded = true;
		}
	}
	
	private void SetupFlurry()
	{
		FlurryAgent.Instance.customInitialization();
		FlurryAgent.Instance.updateCustomParameter(FlurryAgent.TAG_GOLDAMOUNT, string.Empty+Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
		FlurryAgent.Instance.updateCustomParameter(FlurryAgent.TAG_PREMIUMAMOUNT, string.Empty+Account.GetResourceAmount(ResourceReward.ResourceType.Premium));
		FlurryAgent.Instance.updateCustomParameter(FlurryAgent.TAG_PLAYERLEVEL, string.Empty+Account.PlayerLevel);
		// Random group tag 0 to 9; the int overload of Random.Range excludes the upper bound 10.
		FlurryAgent.Instance.updateCustomParameter(FlurryAgent.TAG_GROUP, string.Empty+UnityEngine.Random.Range(0,10));
		
		FlurryAgent.Instance.logSessionStart();
		FlurryAgent.Instance.LogLoginEvent();
		
		Debug.Log("Flurry has been set up");
	}
	
	void ShowNoInternet()
	{
		loadingScreen.display = false;
		loadingScreen.DrawUI();
		deploymentBar.display = false;	
		
		// Fixed layout coordinates centred on x=512: the button is centred on (512, 484), and the
		// picture above it ends at y=404.
		Rect btn = new Rect(512-acceptButton.width/2,484-acceptButton.height/2,acceptButton.width,acceptButton.height);
	
		GUI.DrawTexture(new Rect((1024 - noConnectionOrc.width) * 0.5f, 404 - noConnectionOrc.height, noConnectionOrc.width, noConnectionOrc.height), noConnectionOrc);

		// Refresh resets progress to step 0 so the whole data load runs again on the next passes, and
		// starts the download of the streamed scenes again while they are not in.
		if(GUI.Button(btn,string.Empty,GUIStyle.none))
		{
			loadingScreen.display = true;
			loadingScreen.DrawUI();
			
			ServerCall.showAlert = false;
			loadingProgress = 0;
			everythingLoaded = false;
			showNoInternet = false;
			if(!scenesDownloaded)
				StartCoroutine(DownloadScenes("Streamed_Levels_iPhone.unity3d"));
		}
		GUI.Box(new Rect(242,284,540,200),string.Empty);
		UtilityUI.DropShadowLabel(new Rect(292,284,440,200),"Connection error! This game requires an Internet connection.",Color.black,skin.GetStyle("FinishNowText"));
		
		// The Refresh button has no style of its own; its look comes from this texture and label,
		// drawn over the same rectangle.
		GUI.DrawTexture(btn, acceptButton);
		UtilityUI.DropShadowLabel(btn,"Refresh",Color.black,skin.GetStyle("FinishNowText"));
		
		loadingScreen.DrawUI();
	}
	
	void OnGUI()
	{
		if(skin)
			GUI.skin = skin;
		GUI.matrix = GUIScaleHelper.GetTopMatrix();
		// Checked on every pass, so losing the network at any point shows the error screen, and
		// Refresh only helps once reachability returns, because the next pass sets the flags
		// again.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			showNoInternet = true;
			everythingLoaded = true;
			loadingScreen.display = false;
		}
		if(showNoInternet)
		{
			ShowNoInternet();
		}
		else if(!scenesDownloaded && sceneDownloader != null&& Application.internetReachability != NetworkReachability.NotReachable)
		{
			loadingScreen.display = true;
			loadingScreen.DrawUI();
			
			deploymentBar.currentValue = sceneDownloader.progress;
			deploymentBar.maxValue = 1;
		}
		else if(currentFrame <= loadOnFrame)
		{
			currentFrame++;
			
			loadingScreen.display = true;
			loadingScreen.DrawUI();
		}
		else
		{
			// Step 8 sets everythingLoaded, and this check comes before LoadXmls in the same pass,
			// so the village load starts on the pass after the last step.
			if(everythingLoaded)
			{
				if(!showNoInternet)
				{
					loadingScreen.display = true;
					loadingScreen.DrawUI();
					// The village load is only started once, even though OnGUI keeps running, and not
					// before the streamed scenes are in.
					if(!villageLoaded && scenesDownloaded)
					{
						Debug.Log("Village load starts...");
						GlobalUIManager.LoadLevel(levelToLoad);
						villageLoaded = true;
					}
				}
				else
				{
					ShowNoInternet();
				}
			}
			else
			{
				loadingScreen.display = true;
				loadingScreen.DrawUI();
			}
			
			// One load step per pass; an exception from any step is logged and switches to the
			// error screen.
			try
			{		
				if(!showNoInternet)
				{
					LoadXmls(loadingProgress);
				}
			}
			catch(System.Exception e)
			{
				Debug.Log(e.ToString());
				showNoInternet = true;
				everythingLoaded = true;
			}
			deploymentBar.currentValue = loadingProgress;
			deploymentBar.maxValue = 8;
		}
		deploymentBar.Draw();
		// GUI.matrix is global state, so it is reset for any GUI code that runs after this.
		GUI.matrix = Matrix4x4.identity;
	}
}
