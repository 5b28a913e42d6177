/*
 * Shows the banner while this component is enabled. Update polls the loader each frame and calls
 * showBanner once isBannerLoaded turns true. OnDisable hides the view and clears the flag, so the
 * next enable can show the banner again.
 */
using UnityEngine;

public class ApplifierBanner : MonoBehaviour
{
	ApplifierLoader applifierLoader;
	bool bannerShowing = false;
	
	/// <summary>
	/// These are handed to showBanner as the left and top margins of the banner layout.
	/// </summary>
	public int bannerX = 85;
	public int bannerY = 15;
					
								
	public void OnEnable() 
	{ 
		applifierLoader = getApplifierLoader();
		bannerShowing = false;
	}
		
	public ApplifierLoader getApplifierLoader () 
	{
	   	GameObject go = GameObject.FindWithTag ("Applifier");
	   	 
       	return go.GetComponent<ApplifierLoader>();
   	}
	
   	public void Update() 
	{
   		if (!bannerShowing && applifierLoader.isBannerLoaded)
		{
			Debug.Log("ApplifierBanner: Banner now loaded. Show it.");
			applifierLoader.showBanner(bannerX, bannerY);
			bannerShowing = true;
		}	
		
    }
	
	
   	public void OnDisable() 
	{
		Debug.Log("ApplifierBanner OnDisable called.");
		applifierLoader.hideView();
		bannerShowing = false;
    }  

}
