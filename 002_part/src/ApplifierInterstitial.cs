/*
 * Shows the interstitial at most once per enable, as soon as the loader reports it loaded.
 * Disabling hides the view and resets the flag.
 */
using UnityEngine;

public class ApplifierInterstitial : MonoBehaviour
{
	ApplifierLoader applifierLoader;
	bool interstitialShowing = false;
	
					
								
	public void OnEnable() 
	{ 
		applifierLoader = getApplifierLoader();
		interstitialShowing = false;
	}
		
	public ApplifierLoader getApplifierLoader () 
	{
	   	GameObject go = GameObject.FindWithTag ("Applifier");
	   	 
       	return go.GetComponent<ApplifierLoader>();
   	}
	
   	public void Update() 
	{
   		if (!interstitialShowing && applifierLoader.isInterstitialLoaded)
		{
			interstitialShowing = true;
			applifierLoader.showInterstitial();
		}			
    }

	public void OnDisable() 
	{
		// hideView runs on every disable, whether or not the interstitial was shown.
		applifierLoader.hideView();
		interstitialShowing = false;
    }  
}
