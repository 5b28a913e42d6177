using UnityEngine;

public class CombatGuideArrowScript : MonoBehaviour {

  private Vector3 startPosition;

	// Use this for initialization
	void Start () {
    startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
    // Bobs 1 unit above and below the start height, one cycle about every 3.14 s.
    transform.position = new Vector3(startPosition.x, startPosition.y + Mathf.Sin(Time.time*2f), startPosition.z);
	}
}
