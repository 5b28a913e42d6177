/*
 * Shows featured games while this component is enabled. Update polls isFeaturedGamesLoaded each
 * frame and shows them at most once per enable. OnDisable hides the view and resets the flag.
 */
using UnityEngine;

public class ApplifierFeaturedGames : MonoBehaviour
{
	ApplifierLoader applifierLoader;
	bool featuredGamesShowing = false;
	
					
								
	public void OnEnable() 
	{ 
		featuredGamesShowing = false;
		applifierLoader = getApplifierLoader();
		
	}
		
	public ApplifierLoader getApplifierLoader () 
	{
	   	GameObject go = GameObject.FindWithTag ("Applifier");
	   	 
       	return go.GetComponent<ApplifierLoader>();
   	}
	
   	public void Update() 
	{
   		if (!featuredGamesShowing && applifierLoader.isFeaturedGamesLoaded)
		{
			// The flag is set before the call, so later frames skip the show even though the
			// loaded flag stays true.
			featuredGamesShowing = true;
			applifierLoader.showFeaturedGames();
		}			
    }
	

	public void OnDisable() 
	{
		applifierLoader.hideView();
		featuredGamesShowing = false;
    }  

}
