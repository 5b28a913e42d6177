/*
 * Component whose lifecycle, speed-up and selection methods all have empty bodies.
 */
using UnityEngine;

public class VillageBuildingScript : MonoBehaviour {
	
	void Awake () {
	}

	public void SpeedUpWithMoney () {
	}

	void Start () {}
	void Update () {}

	public void SetSelected(bool selected) {
	}
}
