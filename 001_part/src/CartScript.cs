/*
 * Runs a cart through a repeating four-state loop. It idles three seconds outside, moves in, idles
 * three seconds inside, then moves back out. Arrival is detected by comparing local x with fixed
 * endpoints. Only the inward leg briefly tilts the child mesh.
 */
using UnityEngine;

public class CartScript : MonoBehaviour {
	public float rotationSpeed = 0.0035f;
	private Vector3 outsidePosition;
	private Vector3 insidePosition;
	private CartState cartState;
	private float timer;
	private float speed = 0.015f;
	private float secondsToIdle = 3f;
	private Quaternion defaultRotation;
	// Use this for initialization
	void Start () {
		cartState = CartState.Out;
		outsidePosition = new Vector3(0.485f, transform.localPosition.y, -0.75f);
		insidePosition = new Vector3(-0.1f, transform.localPosition.y, 0.24f);
		defaultRotation = gameObject.GetComponentInChildren<MeshRenderer>().transform.localRotation;
		ResetTimer();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cartState == CartState.Out)
		{
			timer -= Time.deltaTime;
			if(timer<0f)
			{
				cartState = CartState.GoingIn;
				ResetTimer();
			}
		}
		else if(cartState == CartState.GoingIn)
		{
			if(transform.localPosition.x > insidePosition.x)
			{
				// For example, full distance is 0.485-(-0.1) = 0.585. At x 0.4 the distance is
				// 0.085, about 14.5% of the path, so the mesh tilts back.
				float fullDistance = outsidePosition.x - insidePosition.x;
				
				float distance = outsidePosition.x - transform.localPosition.x;
				float percentageOfDistance = distance/fullDistance;
				// During the first 10% of the path the mesh tilts one way, and during the next 10%
				// it tilts back the same amount each frame; past that its rotation is restored.
				if(percentageOfDistance <= 0.1f)
				{
					gameObject.GetComponentInChildren<MeshRenderer>().transform.RotateAroundLocal(new Vector3(1,0,0),rotationSpeed);
				}
				else if(percentageOfDistance <= 0.2f && percentageOfDistance > 0.1f)
				{
					gameObject.GetComponentInChildren<MeshRenderer>().transform.RotateAroundLocal(new Vector3(1,0,0),-rotationSpeed);
				}
				else if(percentageOfDistance > 0.2f)
				{
					gameObject.GetComponentInChildren<MeshRenderer>().transform.localRotation = defaultRotation;
				}
					
				// The cart moves a fixed step per frame along its own -y axis. Only the object's
				// orientation turns this into decreasing parent-space x, which is what the arrival
				// check reads.
				transform.Translate(new Vector3(0,-speed,0));
			}
			else
			{
				cartState = CartState.In;
				ResetTimer();
			}
		}
		else if(cartState == CartState.In)
		{
			timer -= Time.deltaTime;
			if(timer<0f)
			{
				cartState = CartState.GoingOut;
				ResetTimer();
			}
		}
		else if(cartState == CartState.GoingOut)
		{
			if(transform.localPosition.x < outsidePosition.x)
			{
				transform.Translate(new Vector3(0,speed,0));
			}
			else
			{
				cartState = CartState.Out;
				ResetTimer();
			}
		}
	}
	
	void ResetTimer()
	{
		timer = secondsToIdle;
	}
}
