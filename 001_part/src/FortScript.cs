/*
 * Component whose lifecycle methods and OnPulse handler all have empty bodies.
 */
using UnityEngine;

public class FortScript : MonoBehaviour {
	
	void Awake () {
	}
	void Start () {}
	void Update () {}

	public void OnPulse() {
	}
}
