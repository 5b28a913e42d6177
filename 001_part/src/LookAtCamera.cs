using UnityEngine;

/// <summary>
/// Billboard: copies the main camera's rotation every frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Camera.mainCamera.transform.rotation;
	}
}
