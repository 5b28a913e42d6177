/*
 * Reports an install validation to a Java CPI helper by passing the current Unity activity, a
 * campaign hash and an app key to its static tpValidateInstall.
 */
using UnityEngine;

public class TrialPay {

	public TrialPay () {}
	
	private static void launchEvent(){
		string campaign_hash 	= "YOUR_TRIALPAY_CAMPAIGN_HASH" ;
		string app_key 			= "YOUR_TRIALPAY_APP_KEY";
		using (AndroidJavaObject jTPCpiHelper = new AndroidJavaObject("com.trialpay.android.cpi.TrialpayCpiHelper"))
		using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject jActivity = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jTPCpiHelper.CallStatic("tpValidateInstall", jActivity,campaign_hash,app_key);
			}
		}

	}
	
	/// <summary>
	/// Public entry point that only forwards to launchEvent.
	/// </summary>
	public static void launch(){
		launchEvent();
	}
}
