using UnityEngine;

public class ProjectileScript : MonoBehaviour {

	public Vector3 startPosition;
	public Vector3 endPosition;
	public float speed;

	// Use this for initialization
	void Start () {
        transform.position = startPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		//Move towards endlocation
		Vector3 moveDirection = endPosition - startPosition;
		// The direction always comes from the fixed start and end points, so the path stays
		// straight whatever the current position.
		moveDirection.Normalize();
		
		transform.position += moveDirection * speed * Time.deltaTime;
		
		transform.LookAt(endPosition);
		
		//Destroy projectile if projectile is too far away
		if ((transform.position - startPosition).sqrMagnitude > (endPosition - startPosition).sqrMagnitude)
			Destroy(gameObject);
	}
	
}
