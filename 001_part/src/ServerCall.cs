/*
 * Sends game calls to an HTTP server by putting a function name and semicolon-separated
 * parameters, with the session id first, into a query string. Calls either go out synchronously
 * through CallAndWait, which first flushes pending buffered calls and returns the parsed Response,
 * or go through Call, which only appends them to a WWWForm buffer and returns an empty Response at
 * once. Buffered calls are posted to the sync servlet by SyncServer at most once every 30 seconds,
 * or immediately by SyncServerNow, with a UrlReader component on a tagged GameObject doing the
 * sending. Login runs on a background thread and sets the session and loggedIn flag, which most
 * calls need before they contact the server.
 */
using UnityEngine;
using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Collections.Generic;

public class ServerCall
{
	/// <summary>
	/// Both servlet URLs are built once from this base when the class is first used, so changing
	/// the environment variable later has no effect.
	/// </summary>
	private static string baseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://game.example/";
	private static string serverUrl = baseUrl + "PetsAndOrcsServlet?";
	private static string syncUrl  = baseUrl + "PetsAndOrcsBufferServlet?";
	
	private static string deviceType = "UnityEditor";
	private static string appVersion = "0.0.1";
	
	private static Thread loginThread;
	
	private static String deviceID;
	
	/// <summary>
	/// -1 means no session yet; only Login assigns a real value.
	/// </summary>
	private static int _session = -1;
	/// <summary>
	/// Returns 0 until Login has stored a session; once it has, it waits for the login thread to
	/// finish before returning the id.
	/// </summary>
	private static int session
	{
		get
		{
			if ( _session != -1 )
			{
				loginThread.Join();
				return _session;
			} else
			{
				return 0;
			}	
		}		
	}
	
	private static int _account = -1;
	/// <summary>
	/// If the account is unknown, fetches it synchronously with GetAccount; when that fails, -1 is
	/// returned.
	/// </summary>
	private static int account
	{
		get
		{
			if ( _account != -1 )
			{
				return _account;
			}
			Debug.LogWarning("We don't have know account. Getting one now..");
			GetAccount();
			return _account;
		} 
	
	}
	
	public static bool showAlert = false;				// Show alert only when needed (early on tutorial we nope)
	public static bool showAlertIfConnectionError = true;
	
	public static ulong lastLogin = 0;
	
	public static Response lastSuccessResponse;			// Use for testing client and server side values
	
	public static bool resetDone = false;				// Indicate quick reset
	public static bool needForceReset = false;				// Indicate quick reset server side
	
	private static bool loggedIn = false;
	private static bool parametersSet = false;
	
	/// <summary>
	/// Number of calls in the current buffer; it is also the suffix of the next "t" and "f" field
	/// names.
	/// </summary>
	private static int bufferIndex = 0;
	private static WWWForm buffer = new WWWForm();
	
	private static ulong lastSync = 0;
	/// <summary>
	/// Completed forms waiting to be posted; GetWebContentBuffered sends them all and then starts a
	/// new list.
	/// </summary>
	private static List<WWWForm> buffers = new List<WWWForm>();
	
	public static GameObject gameObject;
	
	private static void SetDeviceID()
	{
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
		{
			deviceID = SystemInfo.deviceUniqueIdentifier;
		} else
		{
			deviceID = Environment.MachineName;
		}
	}
	
	/// <summary>
	/// Must run before RefreshSession, since that method reads loginThread.IsAlive.
	/// </summary>
	public static void LoginThreaded()
	{
		SetDeviceID();
		// A new login (Refresh in loading) runs logged out, so that its call does not sync the
		// buffered calls from the login thread.
		loggedIn = false;
		
		loginThread = new Thread( new ThreadStart( Login ) );
		loginThread.Start();
	}
	
	private static void Login()
	{
		string functionName = "login";
	
		// Session is sent as 0 here, e.g. "0;MyPC;UnityEditor;0.0.1;" on a desktop machine.
		string parameters = 0 + ";" + deviceID + ";" + deviceType + ";" + appVersion + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		lastLogin = TimeHandler.CurrentMilliseconds;
		
		Response resp = new Response();
		int attempts = 0;
		// Retries up to 10 times, stopping early on success or when the device reports no network
		// at all; a failed login leaves loggedIn false, so later calls are skipped.
		do
		{
			resp = CallAndWait( url );
		
			int session;
			if ( resp.errorCode == ErrorCode.SUCCESS && Int32.TryParse(resp.values[0], out session) )
			{
				_session = session;
				loggedIn = true;
				Debug.Log("Thread ended");
			}
			attempts++;
		} while ( attempts < 10 && !loggedIn && Application.internetReachability != NetworkReachability.NotReachable);
		
	}
	
	/// <summary>
	/// Queues device and test-group parameters through Call once per run, so they travel with the
	/// next buffer flushed by SyncServer or SyncServerNow.
	/// </summary>
	private static void SetupParameters()
	{
		if ( !parametersSet )
		{
			SetParameter( "DeviceModel", SystemInfo.deviceModel );
			SetParameter( "OperatingSystem ", SystemInfo.operatingSystem );
			SetParameter( "RuntimePlatform", Application.platform.ToString() );
			
			SetParameter( "TestGroup", Account.TestGroup );
			if ( iPhoneUtils.isApplicationGenuineAvailable && Application.platform == RuntimePlatform.IPhonePlayer )
			{
				SetParameter( "iOSGenuineCheck", iPhoneUtils.isApplicationGenuine.ToString() );
			}
			
			parametersSet = true;
		}
	}
	
	/**
	 * Static calls
	 */
	#region Static calls

	public static Response RefreshSession()
	{
		Response resp = new Response();
		
		// Skipped entirely until a session exists, because session returns 0 before that.
		if ( session > 0 )
		{
			string functionName = "refreshsession";
			string parameters = session + ";";
			
			string url = serverUrl + "n=" + functionName + "&c=" + parameters;
			
			// While login is still running the refresh is not sent and the empty Response is
			// returned.
			if ( !loginThread.IsAlive )
			{
				resp = CallAndWait( url );
			}
			
		}
		
		return resp;
	}
	
	/// <summary>
	/// Same server function as RefreshSession but gated only by loggedIn, so it is sent even while
	/// RefreshSession would skip it.
	/// </summary>
	public static Response Poll()
	{
		Response resp = new Response();
		
		string functionName = "refreshsession";
		string parameters = session + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		if ( loggedIn )
		{
			resp = CallAndWait( url );
			
		}
		
		return resp;
	}
	
	public static Response GetAccount()
	{
		string functionName = "getaccount";
		string parameters = session + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			resp = CallAndWait( url );
		}
			
		
		// Int32.Parse throws if the first value is not a number; on any failure _account keeps its
		// previous value.
		if ( resp.errorCode == ErrorCode.SUCCESS )
		{
			resp.account = Int32.Parse( resp.values[0] );	
			_account = resp.account;
		}
		
		Debug.Log("A C C O U N T: " + _account);
		
		return resp;
	}
	
	public static Response CheckTransaction( int tranactionid, int realMoney, int currencyType, int premiumCurrency )
	{
		string functionName = "checktransaction";
		
		string parameters = session + ";" + tranactionid + ";" + realMoney + ";" + currencyType + ";" + premiumCurrency + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			resp = CallAndWait( url );
		}
		
		
		return resp;
	}
	
	public static Response CheckTransaction( int transactionid, int realMoney, int currencyType, int premiumCurrency, string signeddata, string signature)
	{
		string functionName = "checktransaction";
		
		string parameters = session + ";" + transactionid + ";" + realMoney + ";" + currencyType + ";" + premiumCurrency + ";" + signeddata + ";" + signature + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			resp = CallAndWait( url );
		}
		
		
		return resp;
	}

	/**
	 * iOS functions
	 * 
	 */
	
	
	public static Response CheckIOSTransaction( int transactionid, int realMoney, int currencyType, int premiumCurrency, string receipt, string notInUse )
	{
		string functionName = "checkiostransaction";
		
		string parameters = session + ";" + transactionid + ";" + realMoney + ";" + currencyType + ";" + premiumCurrency + ";" + receipt + ";" + notInUse + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			// Goes through the buffer, so the returned Response is the empty one from Call and
			// carries no server answer.
			resp = Call( url );
		}
		
		
		return resp;
	}
	
	
	public static Response StartCombat( int worldmapPosition )
	{
		string functionName = "startcombat";
		
		// The third field is always sent as 0.
		string parameters = session + ";" + worldmapPosition + ";" + 0 + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			resp = CallAndWait( url );
		}
		if ( resp.errorCode == ErrorCode.SUCCESS )
		{
			// The first returned value is the combat id; Int32.Parse throws if it is not numeric.
			resp.combatid = Int32.Parse( resp.values[0] );
		}
		
		return resp;
	}
	
	public static Response SetTutorialPoint( int tutorialID )
	{
		string functionName = "settutorialpoint";
		
		string parameters = session + ";" + tutorialID + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			// Buffered: the tutorial point reaches the server only at the next sync.
			resp = Call( url );
		}
		
		return resp;
	}

	/// <summary>
	/// Buffered like SetTutorialPoint; SetupParameters uses this to queue device details.
	/// </summary>
	public static Response SetParameter( string paramName, string paramValue )
	{
		string functionName = "setparameter";
		
		string parameters = session + ";" + paramName + ";" + paramValue + ";";
		
		string url = serverUrl + "n=" + functionName + "&c=" + parameters;
		
		Response resp = new Response();
		
		if ( loggedIn )
		{
			resp = Call( url );
		}
		
		return resp;
	}
	#endregion
	
	/**
	 * Utility functions
	 * 
	 */
	#region Utility

	
	private static Response CallAndWait( string url )
	{
		// Starts posting any buffered calls first, so earlier queued actions are on their way
		// before this request.
		SyncServerNow();
		
		Debug.Log("C A L L   A N D   W A I T: " + url);

		ulong startMilliseconds  = TimeHandler.CurrentMilliseconds;
		
		string responseString = GetWebContent( url );
		// An empty string covers both a failed request and an empty reply, and it triggers one
		// retry.
		if ( responseString != null && !responseString.Equals(string.Empty) )
		{
		} else
		{
			Debug.Log("NETWORK_PROBLEM, Trying again...");
			responseString = GetWebContent( url );
		}
			
		if ( responseString != null && !responseString.Equals(string.Empty) )
		{
			// A reply such as "0;1234;" splits into "0", "1234" and "", where the first field is
			// the error code and "0" means success.
			string[] responseSplitted = responseString.Split(';');
			
			if( !responseSplitted[0].Equals("0") )
			{
				Debug.Log("ERROR CODE: " + responseSplitted[0] + ". It takes " + ( TimeHandler.CurrentMilliseconds - startMilliseconds ) + " ms" );
			} else
			{
				Debug.Log("It takes " + ( TimeHandler.CurrentMilliseconds - startMilliseconds ) + " ms,");
			}
			
			Response resp = new Response(responseSplitted);
			if ( resp.errorCode == ErrorCode.SUCCESS ) lastSuccessResponse = resp;
			
			// Any reply from the server re-enables the connection alert that UrlReader may raise
			// on later failures.
			showAlertIfConnectionError = true;
			
			return resp;
		} 
	
		
		Debug.Log("NETWORK_PROBLEM");
		// Reached only when both attempts returned nothing.
		return new Response { errorCode = ErrorCode.NETWORK_PROBLEM };
	}
	
	public static void SyncServer()
	{
		// Throttled: with lastSync at 100000 and the current time at 120000, 100000 is not below
		// 90000, so nothing is sent.
		if ( loggedIn && lastSync < TimeHandler.CurrentMilliseconds - 30000 )
		{
			SetupParameters();
			
			Debug.Log("SyncServer");
			
			if ( bufferIndex > 0 )
			{
				// The count lets the server know how many numbered t/f pairs are in the form.
				buffer.AddField("count", bufferIndex);
				
				buffers.Add( buffer );
				
				GetWebContentBuffered( syncUrl );
				
				bufferIndex = 0;
				buffer = new WWWForm();
			}
			
			// Updated even when the buffer was empty, so the 30 second wait restarts either way.
			lastSync = TimeHandler.CurrentMilliseconds;
		}
	}
	
	public static void SyncServerNow()
	{
		Debug.Log("SyncServerNow");
		
		// Unlike SyncServer this ignores the 30 second throttle; when not logged in it only sends
		// forms already waiting in the list.
		if ( loggedIn && bufferIndex > 0 )
		{
			SetupParameters();
			
			buffer.AddField("count", bufferIndex);
			
			buffers.Add( buffer );
			
			GetWebContentBuffered( syncUrl );
			
			bufferIndex = 0;
			buffer = new WWWForm();
		
		} else if ( buffers.Count > 0 )
		{
			// Covers forms queued earlier that have not been posted yet.
			GetWebContentBuffered( syncUrl );
		}
		
		
		
		
		lastSync = TimeHandler.CurrentMilliseconds;
	}
	
	private static Response Call( string url )
	{
		// Records the call under field names t0/f0, t1/f1 and so on; the f field holds the query
		// part after serverUrl, e.g. "n=settutorialpoint&c=5;3;".
		Debug.Log("f" + bufferIndex + " " + url.Substring( serverUrl.Length ) );
		
		
		buffer.AddField("t" + bufferIndex, "" + TimeHandler.CurrentMilliseconds );
		buffer.AddField("f" + bufferIndex, url.Substring( serverUrl.Length ) );
		
		bufferIndex++;
		
		return new Response();
	}
	
	/// <summary>
	/// Blocking GET used by CallAndWait and therefore by the login thread.
	/// </summary>
	public static string GetWebContent(string url)
	{
		Stream stream = null;
		StreamReader streamReader = null;
		
		try
		{
			WebRequest webRequest = WebRequest.Create(url);
			WebResponse webResponse = webRequest.GetResponse ();
			stream = webResponse.GetResponseStream();
			streamReader = new StreamReader(stream);
			
			return streamReader.ReadToEnd ();
		} catch 
		{
			// Any exception becomes an empty string, which callers treat as a network problem.
			return string.Empty;
		} finally
		{
			if (streamReader != null) streamReader.Close ();
			if (stream != null) stream.Close ();
		}
		
	} 
	
	public static void GetWebContentBuffered( string url )
	{
		// Looks up the object tagged "UrlReader" once and caches it in gameObject for later calls.
		if ( gameObject == null ) gameObject = GameObject.FindGameObjectWithTag("UrlReader");
		
		UrlReader reader = gameObject.GetComponent( typeof(UrlReader) ) as UrlReader;
		
		// Every queued form is posted separately to the same URL.
		for ( int i = 0; i < buffers.Count; i++) reader.readUrl( url, buffers[i] );
		
		// The list is replaced right after the posts start, so the same forms are not sent again.
		buffers = new List<WWWForm>();
	}
	
	public static void GetWebContentSingle( string url, WWWForm singleBuffer )
	{
		if ( gameObject == null ) gameObject = GameObject.FindGameObjectWithTag("UrlReader");
		
		UrlReader reader = gameObject.GetComponent( typeof(UrlReader) ) as UrlReader;
		
		// Posts one form directly, without adding it to the buffers list.
		reader.readUrlSingle( url, singleBuffer );
	}
		
	#endregion

}


/**
 * Other support classes
 */

public class UnitAmount
{
	public int type;
	public int typeID;
	public int level;
	public int amount;
	
	/// <summary>
	/// Level defaults to 0 when it is not given.
	/// </summary>
	public UnitAmount(int type, int typeID, int amount)
	{
		this.type = type;
		this.typeID = typeID;
		this.level = 0;
		this.amount = amount; 
	}
	
	public UnitAmount(int type, int typeID, int level, int amount)
	{
		this.type = type;
		this.typeID = typeID;
		this.level = level; 
		this.amount = amount; 
	}
}
