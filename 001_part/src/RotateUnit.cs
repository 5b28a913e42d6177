/*
 * Turns the object about its up axis by the Horizontal input axis, at most 128 degrees per second.
 */
using UnityEngine;

public class RotateUnit : MonoBehaviour {
	
	void Update () {
		transform.Rotate (Vector3.up * Time.deltaTime * Input.GetAxis ("Horizontal") * 128);
	}
}
