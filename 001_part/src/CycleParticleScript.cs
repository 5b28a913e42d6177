/*
 * Follows the linked house's center each frame and destroys itself once that house leaves its
 * cycle state.
 */
using UnityEngine;

public class CycleParticleScript : MonoBehaviour 
{
    public HouseScript houseScript;
	void Update ()
    {
        transform.position = houseScript.worldCenterPos;

        if (houseScript.state != BuildingState.InCycle)
        {
            Destroy(gameObject);
        }
	}
}
