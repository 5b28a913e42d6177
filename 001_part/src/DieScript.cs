/*
 * While activeDying is set, waits out the anim's "die" clip, then sinks the object by
 * decomposingSpeed each frame, destroying it at y ≤ -2 or after 2 s total.
 */
using UnityEngine;

public class DieScript : MonoBehaviour {
	public Animation anim = null;
	
	public float decomposingSpeed = 0.008f;
	
	public bool activeDying = false;
	float dieTimer = 0.0f;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(activeDying) {
			dieTimer+=Time.deltaTime;	
			if(dieTimer>anim.GetClip("die").length) {
				transform.position-= new Vector3(0, decomposingSpeed, 0);
				if(transform.position.y<=-2 || dieTimer> 2) {
					UnityEngine.Object.DestroyObject(gameObject);
				}
			}
		}
	}
}
