/*
 * Wraps the Android Flurry analytics Java class through Unity's JNI bridge and builds the game's
 * analytics events on top of it. A lazily created singleton holds one AndroidJavaClass handle, and
 * the thin forwarding methods pass their arguments straight to static Java methods of that class.
 * The log helpers copy selected entries of the shared customParameters dictionary into a fresh
 * dictionary, add event-specific values and send it through logCustomEvent, which converts it to a
 * java.util.HashMap. customInitialization must run before those helpers because it creates
 * customParameters. LogLoginEvent creates parametersToPass, which the one-argument logCustomEvent
 * and UpdateBuyPremiumEvent read. Play time, streaks, purchase totals and login history persist in
 * PlayerPrefs between runs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class FlurryAgent : IDisposable
{
	/// <summary>
	/// Created by the field initializer, so constructing the object (first access to Instance)
	/// needs the Android JNI runtime. Every forwarding call goes through this one handle until
	/// Dispose releases it.
	/// </summary>
	private AndroidJavaClass cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
    
    /// <summary>
    /// These tag strings serve as parameter names in the sent events. TOTALPLAYTIME, PLAYERLEVEL,
    /// WINSTREAK and LOSSSTREAK are also PlayerPrefs keys in customInitialization and
    /// savePlayerPrefs, so renaming them orphans the stored values.
    /// </summary>
    public static string TAG_UDID = "UDID";
    public static string TAG_USERSOURCE = "UserSource";
    
    public static string TAG_TOTALPLAYTIME = "TotalPlayTime";
    public static string TAG_PLAYERLEVEL = "PlayerLevel";
    
    public static string TAG_WINSTREAK= "WinStreak";
    public static string TAG_LOSSSTREAK= "LossStreak";
    public static string TAG_UNITSUSEDCAT = "UnitsUsedCat";
    public static string TAG_UNITSUSEDDOG = "UnitsUsedDog";
    public static string TAG_UNITSUSEDBEAR = "UnitsUsedBear";
    public static string TAG_UNITSUSEDTURTLE = "UnitsUsedTurtle";
    
    public static string TAG_GOLDAMOUNT= "GoldAmount";
    public static string TAG_PREMIUMAMOUNT = "PremiumAmount";
    
    public static string TAG_GROUP = "ABGroup";

	/// <summary>
	/// Built on first access and reused afterwards. The constructor does not fill customParameters,
	/// so customInitialization must be called before any log helper.
	/// </summary>
	public static FlurryAgent Instance{
		get{
			if(_instance == null)
			{
				_instance = new FlurryAgent();
			}

			return _instance;
		}
	}
	
	/// <summary>
	/// Dispose does not clear this field, so Instance keeps returning the same object after
	/// disposal.
	/// </summary>
	private static FlurryAgent _instance;

    public void onStartSession(string apiKey)
    {
        // The current Activity is read from UnityPlayer on each call and passed as the Java
        // context. The using blocks release both local Java handles once the call returns.
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" )) 
        {
            using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onStartSession", obj_Activity, apiKey);
            }
        }
    }

    public void onEndSession()
    {
        // Uses the same Activity lookup as onStartSession. Flurry matches start and end calls per
        // context.
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" )) 
        {
            using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onEndSession", obj_Activity);
            }
        }
    }

    public void logEvent(string eventId)
    {
        // Sends an event with no parameters. The overload below carries a dictionary.
        cls_FlurryAgent.CallStatic("logEvent", eventId);
    }

    public void setContinueSessionMillis(long milliseconds)
    {
        cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
    }

    public void onError(string errorId, string message, string errorClass)
    {
        cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
    }

    public void onPageView()
    {
        cls_FlurryAgent.CallStatic("onPageView");
    }

    public void setLogEnabled(bool enabled)
    {
        cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
    }

    public void setUserID(string userId)
    {
        // The Java method name passed here is "setUserId", so a change to the C# method name does
        // not affect the call.
        cls_FlurryAgent.CallStatic("setUserId", userId);
    }

    public void setAge(int age)
    {
        cls_FlurryAgent.CallStatic("setAge", age);
    }

    public void setReportLocation(bool reportLocation)
    {
        cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
    }
    
    // Overloaded Methods
    public void logEvent(string eventId, Dictionary<string, string> parameters)
    {
        // Converts the C# dictionary into a java.util.HashMap, because the Java logEvent takes a
        // Map. A null dictionary throws in the foreach before anything is sent. An empty one sends
        // an empty map.
        using(AndroidJavaObject obj_HashMap = new AndroidJavaObject("java.util.HashMap")) 
        {			
    		// The put method ID is looked up once per call and reused for every entry, avoiding a
    		// JNI lookup per key.
    		IntPtr method_Put = AndroidJNIHelper.GetMethodID(obj_HashMap.GetRawClass(), "put",
                      "(Ljava/lang/Object;Ljava/lang/Object;)" + "Ljava/lang/Object;");

    		// One argument array is reused across entries. Its slots are overwritten before each
    		// put.
    		object[] args = new object[2];
    		foreach(KeyValuePair<string, string> kvp in parameters)
    		{
    			// Key and value are wrapped as Java String objects. After put, the map holds its
    			// own Java references, so disposing these wrappers only releases the C# handles.
    			using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
    			{
    				using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
    				{
    	    			args[0] = k;
    	    			args[1] = v;
    	        			AndroidJNI.CallObjectMethod(obj_HashMap.GetRawObject(), method_Put,
    	               									AndroidJNIHelper.CreateJNIArgArray(args));
    	    		}
    			}
    		}

            cls_FlurryAgent.CallStatic("logEvent", eventId, obj_HashMap);
        }
    }
	
	//Flurry Event Logging Help
	public void resetTimer(){
		// Marks the start time that the next village, map or battle exit measures from. The exit
		// methods never reset it themselves.
		tempTime = DateTime.Now;
	}
	
	public void updateCustomParameter(string key, string newValue){
		// The indexer adds a missing key and overwrites an existing one. This is how TAG_GROUP
		// enters the dictionary, since customInitialization does not add it.
		customParameters[key] = newValue;
		// Persists on every update, whatever key changed, so the four numeric entries must hold
		// integer text at all times.
		savePlayerPrefs();
	}
	
	public void savePlayerPrefs(){
		// Only play time, level and the two streak maxima survive a restart. int.Parse throws
		// FormatException if any of them is not integer text, e.g. "12a".
		PlayerPrefs.SetInt(TAG_TOTALPLAYTIME,int.Parse(customParameters[TAG_TOTALPLAYTIME]));
		PlayerPrefs.SetInt(TAG_PLAYERLEVEL,int.Parse(customParameters[TAG_PLAYERLEVEL]));
		PlayerPrefs.SetInt(TAG_WINSTREAK,int.Parse(customParameters[TAG_WINSTREAK]));
		PlayerPrefs.SetInt(TAG_LOSSSTREAK,int.Parse(customParameters[TAG_LOSSSTREAK]));
	}
	
	public void customInitialization(){
		// Replaces any existing dictionary, so a second call discards earlier updates, including
		// TAG_GROUP. Add is safe here only because the dictionary is new.
		customParameters = new Dictionary<string, string>();
		// Unit counts, gold and premium always start at "0" and are not restored from PlayerPrefs.
		// Only the four saved values are reloaded.
		customParameters.Add(TAG_UDID, SystemInfo.deviceUniqueIdentifier);
		customParameters.Add(TAG_USERSOURCE, "Unknown");
		customParameters.Add(TAG_TOTALPLAYTIME, string.Empty + PlayerPrefs.GetInt(TAG_TOTALPLAYTIME,0));
		customParameters.Add(TAG_PLAYERLEVEL, string.Empty + PlayerPrefs.GetInt(TAG_PLAYERLEVEL,0));
		customParameters.Add(TAG_WINSTREAK, string.Empty + PlayerPrefs.GetInt(TAG_WINSTREAK,0));
		customParameters.Add(TAG_LOSSSTREAK, string.Empty + PlayerPrefs.GetInt(TAG_LOSSSTREAK,0));
		customParameters.Add(TAG_UNITSUSEDCAT, "0");
		customParameters.Add(TAG_UNITSUSEDDOG, "0");
		customParameters.Add(TAG_UNITSUSEDBEAR, "0");
		customParameters.Add(TAG_UNITSUSEDTURTLE, "0");
		
		customParameters.Add(TAG_GOLDAMOUNT, "0");
		customParameters.Add(TAG_PREMIUMAMOUNT, "0");
		// currentStreak is held in memory and seeded here from the "CurrentStreak" preference.
		currentStreak = PlayerPrefs.GetInt("CurrentStreak",0);
		tempTime = DateTime.Now;
	}
	
	public void logDeviceSpecs(){
		// Runs only on Android and only until the "deviceSpecsLogged" flag is set, so the event
		// goes out at most once per install unless PlayerPrefs are cleared.
		if(Application.platform == RuntimePlatform.Android && PlayerPrefs.GetInt("deviceSpecsLogged",0) == 0)
		{
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			parameters.Add("resolution", Screen.width  + " x " + Screen.height);

			string fileName = "/proc/meminfo";
            if (File.Exists(fileName))
			{
		    	try
		    	{
			    	// In /proc/meminfo the first line is MemTotal and the second MemFree, each
			    	// ending in "kB". The second-to-last space-separated field is therefore the
			    	// number.
			    	string[] memoryLines = File.ReadAllLines(fileName);
			    	string[] fields = memoryLines[0].Split(' ');
			    	// Dividing kB by 10240 gives a count of 10 MB blocks, and the text appends "0"
			    	// and "9" to form a range. Example: 2048000 kB gives 200, reported as "2000 -
			    	// 2009 Mb".
			    	int totalRam = int.Parse( fields[fields.Length - 2] ) / 10240;
			    	fields = memoryLines[1].Split(' ');
			    	int freeRam = int.Parse( fields[fields.Length - 2] ) / 10240;
		    		Debug.Log("total_ram: " + totalRam + "0 - "+totalRam+"9 Mb\n" +
							"available_ram: " + freeRam  + "0 - "+freeRam+"9 Mb\n");
		    		parameters.Add("total_ram", totalRam + "0 - "+totalRam+"9 Mb");
		    		parameters.Add("available_ram", freeRam  + "0 - "+freeRam+"9 Mb");
		    	}
		    	catch(Exception ex)
		    	{
		    		// A read or parse failure is only logged. The event still goes out below with
		    		// the resolution alone.
		    		Debug.LogError(ex.ToString());
		    	}
			}
			logCustomEvent("deviceProperties", parameters);
			// The flag is set after sending, whether or not the memory values were added.
			PlayerPrefs.SetInt("deviceSpecsLogged", 1);
		}
	}
	
	public void logNewPlayer(){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The indexers throw KeyNotFoundException unless customInitialization has run and
		// TAG_GROUP has been set through updateCustomParameter. The same holds for every helper
		// that copies TAG_GROUP.
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		logCustomEvent("new_player",parameters);
	}
	
	public void logSessionStart(){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		logCustomEvent("session_start",parameters);
	}
	
	public void logRetention(){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		logCustomEvent("retention",parameters);
	}
	
	public void logTutorialProgress(string state){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		// The state is appended with no separator. For example, state "3" sends event
		// "tutorial_progress3".
		logCustomEvent("tutorial_progress"+state,parameters);
	}
	
	public void logLatency(int millis){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Integer division rounds down to whole hundreds. For example, 1234 ms becomes 12 and is
		// sent as "1200 ms".
		millis /= 100;
		parameters.Add("latency", millis + "00 ms");
		logCustomEvent("latency",parameters);
	}
	
	public void logVillageExit(){
		// Measures from the last resetTimer or customInitialization. Without a reset in between,
		// consecutive exits overlap and play time is counted twice.
		TimeSpan ts = DateTime.Now - tempTime;
		
		int totalSeconds = (int)ts.TotalSeconds;
		
		// Adds the elapsed whole seconds to the stored total and persists it. For example, "120"
		// plus 45 seconds becomes "165", and the event below carries the new total.
		Instance.updateCustomParameter(TAG_TOTALPLAYTIME, string.Empty + (int.Parse(customParameters[TAG_TOTALPLAYTIME]) + totalSeconds));
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("timeSpent",string.Empty+totalSeconds);
		logCustomEvent("village_screen_exit",parameters);
	
	}
	
	public void logMapExit(){
		// Same time accounting as logVillageExit, sent under the map event name.
		TimeSpan ts = DateTime.Now - tempTime;
		
		int totalSeconds = (int)ts.TotalSeconds;
		
		Instance.updateCustomParameter(TAG_TOTALPLAYTIME, string.Empty + (int.Parse(customParameters[TAG_TOTALPLAYTIME]) + totalSeconds));
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("timeSpent",string.Empty+totalSeconds);
		logCustomEvent("map_screen_exit",parameters);
	
	}
	
	public void logBattleExit(){
		// Same time accounting as logVillageExit. This event also carries the streak maxima and
		// unit usage counts.
		TimeSpan ts = DateTime.Now - tempTime;
		
		int totalSeconds = (int)ts.TotalSeconds;
		
		Instance.updateCustomParameter(TAG_TOTALPLAYTIME, string.Empty + (int.Parse(customParameters[TAG_TOTALPLAYTIME]) + totalSeconds));
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_WINSTREAK, customParameters[TAG_WINSTREAK]);
		parameters.Add(TAG_LOSSSTREAK, customParameters[TAG_LOSSSTREAK]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add(TAG_UNITSUSEDCAT, customParameters[TAG_UNITSUSEDCAT]);
		parameters.Add(TAG_UNITSUSEDDOG, customParameters[TAG_UNITSUSEDDOG]);
		parameters.Add(TAG_UNITSUSEDBEAR, customParameters[TAG_UNITSUSEDBEAR]);
		parameters.Add(TAG_UNITSUSEDTURTLE, customParameters[TAG_UNITSUSEDTURTLE]);
		parameters.Add("timeSpent",string.Empty+totalSeconds);
		logCustomEvent("battle_screen_exit",parameters);
	
	}
	
	public void logBattleOutcome(bool victory, int battleID){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_WINSTREAK, customParameters[TAG_WINSTREAK]);
		parameters.Add(TAG_LOSSSTREAK, customParameters[TAG_LOSSSTREAK]);
		parameters.Add(TAG_UNITSUSEDCAT, customParameters[TAG_UNITSUSEDCAT]);
		parameters.Add(TAG_UNITSUSEDDOG, customParameters[TAG_UNITSUSEDDOG]);
		parameters.Add(TAG_UNITSUSEDBEAR, customParameters[TAG_UNITSUSEDBEAR]);
		parameters.Add(TAG_UNITSUSEDTURTLE, customParameters[TAG_UNITSUSEDTURTLE]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		
		// "LastBattleOutcome" holds 1 for a win, -1 for a loss and 0 before any battle, so the
		// first battle always lands in the else branch.
		int lastBattleOutcome = PlayerPrefs.GetInt("LastBattleOutcome",0);
		int newBattleOutcome = (victory)?1:-1;
		// A repeat of the previous outcome raises currentStreak, and any change sets it to 0. For
		// example, three wins from a fresh install give 0, 1, 2, so the stored win streak reaches
		// 2.
		if(lastBattleOutcome == newBattleOutcome){
			currentStreak++;
			if(victory){
				// Compares against the value copied into parameters above. The sent event
				// therefore carries the maximum as it was before this battle, while the update
				// persists the new one.
				if(int.Parse(parameters[TAG_WINSTREAK]) < currentStreak){
					updateCustomParameter(TAG_WINSTREAK, string.Empty + currentStreak);
				}
			}else{
				if(int.Parse(parameters[TAG_LOSSSTREAK]) < currentStreak){
					updateCustomParameter(TAG_LOSSSTREAK, string.Empty + currentStreak);
				}
			}
		}else{
			currentStreak = 0;
		}
		PlayerPrefs.SetInt("LastBattleOutcome",(victory)?1:-1);
		// The battle ID and outcome are added after the streak update. The event name becomes
		// "battle_victory" or "battle_defeat".
		parameters.Add("battleId", string.Empty + battleID);
		logCustomEvent("battle_"+((victory)?("victory"):("defeat")),parameters);
	}
	
	public void logTurtleClicked(){
	}
	
	public void logUnitsBought(string package){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_WINSTREAK, customParameters[TAG_WINSTREAK]);
		parameters.Add(TAG_LOSSSTREAK, customParameters[TAG_LOSSSTREAK]);
		parameters.Add(TAG_UNITSUSEDCAT, customParameters[TAG_UNITSUSEDCAT]);
		parameters.Add(TAG_UNITSUSEDDOG, customParameters[TAG_UNITSUSEDDOG]);
		parameters.Add(TAG_UNITSUSEDBEAR, customParameters[TAG_UNITSUSEDBEAR]);
		parameters.Add(TAG_UNITSUSEDTURTLE, customParameters[TAG_UNITSUSEDTURTLE]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("packageBought", package);
		logCustomEvent("units_bought_in_battle",parameters);
	}
	
	public void logSpeedup(int cost, string what){
		Debug.Log("speedup what is "+what);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("premiumPaid", string.Empty + cost);
		parameters.Add("speedupTarget", what);
		logCustomEvent("speedup_used",parameters);
	}
	
	public void logBuildingStarted(bool upgrade, int buildingType){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("buildingType", string.Empty + buildingType);
		// bool.ToString sends "True" or "False".
		parameters.Add("upgrading", upgrade.ToString());
		logCustomEvent("building_started",parameters);
	}
	
	public void logBuildingCompleted(int buildingType){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("buildingType", string.Empty + buildingType);
		logCustomEvent("building_completed",parameters);
	}

	public void logBuildingUpgraded(int buildingType){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("buildingType", string.Empty + buildingType);
		logCustomEvent("building_upgraded",parameters);
	}
	
	public void logGoldCollected(int buildingType, int percentage){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("buildingType", string.Empty + buildingType);
		parameters.Add("volumeCollected", string.Empty + percentage);
		logCustomEvent("gold_collected",parameters);
	}
	public void logPremiumBought(int amountBought){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_WINSTREAK, customParameters[TAG_WINSTREAK]);
		parameters.Add(TAG_LOSSSTREAK, customParameters[TAG_LOSSSTREAK]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("amountBought", string.Empty + amountBought);
		logCustomEvent("premium_bought",parameters);
	}
	
	public void logGoldBought(int amountBought){
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(TAG_UDID, customParameters[TAG_UDID]);
		parameters.Add(TAG_USERSOURCE, customParameters[TAG_USERSOURCE]);
		parameters.Add(TAG_TOTALPLAYTIME, customParameters[TAG_TOTALPLAYTIME]);
		parameters.Add(TAG_PLAYERLEVEL, customParameters[TAG_PLAYERLEVEL]);
		parameters.Add(TAG_WINSTREAK, customParameters[TAG_WINSTREAK]);
		parameters.Add(TAG_LOSSSTREAK, customParameters[TAG_LOSSSTREAK]);
		parameters.Add(TAG_GOLDAMOUNT, customParameters[TAG_GOLDAMOUNT]);
		parameters.Add(TAG_PREMIUMAMOUNT, customParameters[TAG_PREMIUMAMOUNT]);
		parameters.Add(TAG_GROUP, customParameters[TAG_GROUP]);
		parameters.Add("amountBought", string.Empty + amountBought);
		logCustomEvent("gold_bought",parameters);
	}
	
    public void logCustomEvent(string eventId)
    {
    	// Sends the shared parametersToPass, which stays null until LogLoginEvent has run. Before
    	// that, the conversion in logEvent throws.
    	logEvent(eventId,parametersToPass);
    }
	
	public void logCustomEvent(string eventId, Dictionary<string, string> parameters){
		logEvent(eventId, parameters);
	}

	public Dictionary<string, string> GetPremiumEvents() {
		// Both totals come from PlayerPrefs, so the buckets reflect all purchases recorded by
		// UpdateBuyPremiumEvent across runs.
		float totalPremiumBought = PlayerPrefs.GetFloat("totalPremiumBought",0f);
		int totalBoughtCount = PlayerPrefs.GetInt("totalBoughtCount",0);

		string spender = "not_payed_yet";
		// Thresholds are strict and checked from highest down. For example, 20.0 gives
		// "over_10_usd", and totals of 2.0 or less keep "not_payed_yet".
		if(totalPremiumBought > 100f){
			spender = "over_100_usd";
		}else if(totalPremiumBought > 50f){
			spender = "over_50_usd";
		}else if(totalPremiumBought > 20f){
			spender = "over_20_usd";
		}else if(totalPremiumBought > 10f){
			spender = "over_10_usd";
		}else if(totalPremiumBought > 5f){
			spender = "over_5_usd";
		}else if(totalPremiumBought > 2f){
			spender = "over_2_usd";
		}

		string buyingFrequency = "not_payed_yet";
		// A count of 0 keeps "not_payed_yet" and 1 gives "payed_once". A count of 6 gives
		// "payed_over_5_times".
		if(totalBoughtCount > 10){
			buyingFrequency = "payed_over_10_times";
		}else if(totalBoughtCount > 5){
			buyingFrequency = "payed_over_5_times";
		}else if(totalBoughtCount > 1){
			buyingFrequency = "payed_over_1_times";
		}else if(totalBoughtCount == 1){
			buyingFrequency = "payed_once";
		}

		Dictionary<string,string> premiumEvents = new Dictionary<string, string> ();
		// The key spelling "buying_frequenzy" is shared with UpdateBuyPremiumEvent and
		// LogLoginEvent and must match in all three places.
		premiumEvents.Add("buying_frequenzy",buyingFrequency);
		premiumEvents.Add("spender",spender);
		return premiumEvents;
	}

	public void UpdateBuyPremiumEvent(float usdAmount) {
		float totalPremiumBought = PlayerPrefs.GetFloat("totalPremiumBought",0f);
		int totalBoughtCount = PlayerPrefs.GetInt("totalBoughtCount",0);
		
		// Each call records one purchase and adds its amount to the running total before the
		// buckets are recomputed.
		totalBoughtCount++;
		totalPremiumBought += usdAmount;
		PlayerPrefs.SetInt("totalBoughtCount",totalBoughtCount);
		PlayerPrefs.SetFloat("totalPremiumBought",totalPremiumBought);
		
		
		// The old bucket entries are removed first, because Add throws ArgumentException on a key
		// that already exists. parametersToPass must already exist, which requires LogLoginEvent
		// to have run.
		parametersToPass.Remove("buying_frequenzy");
		parametersToPass.Remove("spender");
		
		Dictionary<string,string> premiumEvents = GetPremiumEvents ();
		string temp = "not_payed_yet";
		// TryGetValue overwrites temp even on a miss, but GetPremiumEvents always adds both keys,
		// so the lookup succeeds here.
		premiumEvents.TryGetValue("buying_frequenzy",out temp);
		parametersToPass.Add("buying_frequenzy",temp);
		
		temp = "not_payed_yet";
		premiumEvents.TryGetValue("spender",out temp);
		parametersToPass.Add("spender",temp);
	}
	
	public void LogLoginEvent(){
		string userRegistrationDate = PlayerPrefs.GetString("firstLogin",string.Empty);
		
		bool newPlayer = false;
		// Each call starts parametersToPass afresh from the purchase buckets. This is why the
		// later Adds of registration_date and visit_frequenzy cannot hit duplicate keys.
		parametersToPass = GetPremiumEvents ();
		
		// An empty "firstLogin" means no earlier login. Today's date becomes the registration
		// date, and new_player is logged, which needs TAG_GROUP already set.
		if(userRegistrationDate.Equals(string.Empty)){
			userRegistrationDate = DateTime.Today.ToShortDateString();
			PlayerPrefs.SetString("firstLogin", userRegistrationDate);
			newPlayer = true;
			
			logNewPlayer();
		}
		
		// Comparing short date strings limits the block below to the first call of each calendar
		// day. Later calls that day change nothing.
		if(!PlayerPrefs.GetString("lastLogin",string.Empty).Equals(DateTime.Today.ToShortDateString())){
		     int lastLoginsArray = PlayerPrefs.GetInt("lastLoginsArray",0);
		     int durationInDays = 0;
		     
		     DateTime lastLoginDate = new DateTime();
		     // durationInDays stays 0 when no earlier login is stored or the stored text does not
		     // parse. For example, a stored date three days back gives 3.
		     if(DateTime.TryParse(PlayerPrefs.GetString("lastLogin",string.Empty),out lastLoginDate)){//If it succeedes, it returns true.
		     	durationInDays = (DateTime.Today - lastLoginDate).Days;
		     	Debug.Log("durationInDays "+ durationInDays);
		     }
		     
		     
		     // Retention is logged only when the previous login was exactly the day before.
		     if(durationInDays == 1){
		     	logRetention();
		     }
			PlayerPrefs.SetString("lastLogin",DateTime.Today.ToShortDateString());
			// Bit 0 of this byte marks today and bit i marks i days ago. Shifting left by
			// durationInDays+1 and back right by one moves the history by durationInDays. It also
			// drops anything past bit 6, because the compound shift casts back to byte and the
			// right shift clears bit 7. The shift is capped at 8, which clears the byte, because a
			// shift count wraps modulo 32. Example: stored 0b00000101 with a two-day gap goes to
			// 0b00101000, then 0b00010100, and today's bit makes it 0b00010101.
			byte lastLoginsArrayByte = (byte)lastLoginsArray;
			lastLoginsArrayByte <<= Math.Min(durationInDays+1, 8);
			lastLoginsArrayByte >>= 1;
			// When durationInDays is 0, the shift leaves bit 0 as stored. This check stops the
			// increment from carrying into bit 1, e.g. 0b101 would become 0b110.
			if((lastLoginsArrayByte & 1) == 0){
				lastLoginsArrayByte++;
			}
			
			int loginDaysInLastWeek = 0;
			// Counts the set bits among bits 0 to 6, giving 1 to 7 login days in the last week,
			// always including today.
			for(int i=0; i<7 ; i++){
				byte checkBit = (byte)(lastLoginsArrayByte >> i);
				if((checkBit & 1) == 1){
					loginDaysInLastWeek++;
				}
			}
			PlayerPrefs.SetInt("lastLoginsArray",lastLoginsArrayByte);

			//finally sending the events...
			parametersToPass.Add("registration_date",userRegistrationDate);
			// On a player's first day the values are built but no login event is sent. new_player
			// was logged instead.
			parametersToPass.Add("visit_frequenzy",""+loginDaysInLastWeek);

			if(!newPlayer){
		    	logCustomEvent("login",parametersToPass);
			}
		}
	}
	
	
    private int currentStreak;
    private Dictionary<string,string> customParameters;
    private Dictionary<string,string> parametersToPass;
    private DateTime tempTime;
	
	public void Dispose ()
	{
		// Releases the Java class handle. Any forwarding call made afterwards goes through a
		// disposed handle.
		cls_FlurryAgent.Dispose();
	}
}
