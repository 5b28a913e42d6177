/*
 * Turns a left click into a TouchReceived message. It raycasts from the main camera at the mouse
 * position and sends the message to the object it hits.
 */
using UnityEngine;

public class GUITouchController : MonoBehaviour
{
	private bool wasMouseDownInPrevFrame = false;
        
	void Update ()
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			if( !wasMouseDownInPrevFrame ) {
				wasMouseDownInPrevFrame = true;
			}
		}
		else
		{
			// GetMouseButtonDown is true only in the frame of the press, so this runs on the next
			// frame, whether or not the button has been released.
			if( wasMouseDownInPrevFrame ) {
				// Check for Raycast
				Ray ray;
				ray = Camera.main.ScreenPointToRay( Input.mousePosition );
				RaycastHit hit;

				if (Physics.Raycast(ray, out hit))
				{
					hit.transform.SendMessage("TouchReceived", null, SendMessageOptions.DontRequireReceiver);
				}
				
				wasMouseDownInPrevFrame = false;
			}
		}
	}
}
