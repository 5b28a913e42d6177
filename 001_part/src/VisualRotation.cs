using UnityEngine;

public class VisualRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {}
	
	/// <summary>
	/// Turns the object to face a world point.
	/// </summary>
	public void RotateTo(Vector3 target) {
		transform.LookAt(target);
	}
}
