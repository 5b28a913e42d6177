using UnityEngine;

public class RotateLumberMill : MonoBehaviour {
	public float speed = 1.0f;	

	// Update is called once per frame
	void Update () {
		// Spins about the local up axis at speed degrees per second, independent of frame rate.
		transform.Rotate(Vector3.up * Time.deltaTime * speed);
	}
}
