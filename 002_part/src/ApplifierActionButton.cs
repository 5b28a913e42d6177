/*
 * Maps a touch on this object to one Applifier request, chosen by the string in action. Awake
 * finds the object tagged Applifier and Start takes its ApplifierLoader, so that object must exist
 * first. TouchReceived is the message GUITouchController sends on a hit.
 */
using UnityEngine;

public class ApplifierActionButton : MonoBehaviour {	
	
	public string action;
	
	public GameObject applifierGameObject;
	
	private ApplifierLoader applifier;
	
	public void Awake()
	{
		applifierGameObject = GameObject.FindWithTag("Applifier");
	}

   	public void Start() 
	{
		applifier = applifierGameObject.GetComponent<ApplifierLoader>();
	}
	
	public void TouchReceived()
	{
		print ("! touch received " + applifier);
		// The match is exact and case-sensitive, and an action matching none of the five strings
		// does nothing.
		if ("banner" == action)
		{
			// showBanner takes x as the left margin and y as the top margin, so this banner sits 5
			// from the left and 20 from the top.
			applifier.showBanner(5, 20);	
		}
		else if ("prepareInterstitial" == action)
		{
			applifier.prepareInterstitial();
		}	
		
		else if ("prepareFeaturedGames" == action)
		{
			applifier.prepareFeaturedGames();
		}			
					
		else if ("showInterstitial" == action)
		{
			applifier.showInterstitial();
		}	
		else if ("showFeaturedGames" == action)
		{
			applifier.showFeaturedGames();		
		}
	}
}
