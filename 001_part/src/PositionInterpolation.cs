using UnityEngine;

/// <summary>
/// Smooths a child's local position between pulses by starting at the last step's offset and easing
/// back to zero.
/// </summary>
public class PositionInterpolation : MonoBehaviour {
	
	public Vector3 updateInterpolation;
	public Vector3 oldPosition;
	public Vector3 targetPosition;
	bool initialTransform=true;
	
	float pulseTime = 0.0f;
	float time = 0.0f;

	void Start () {
	
	}
	
	/// <summary>
	/// pulseMilliseconds is kept in seconds, as Update counts time.
	/// </summary>
	public void MovePosition(Vector3 positionNew, float deltaTime, float pulseMilliseconds) {
		pulseTime = pulseMilliseconds / 1000f;

		// On the first call old and new positions match, so there is no step to smooth.
		if(initialTransform) {
			targetPosition = positionNew;
			initialTransform=false;
		}
		
		oldPosition = targetPosition;
		targetPosition = positionNew;
		
		Vector3 before = oldPosition;
		Vector3 after = targetPosition;
		//calculate the interpolation:
		updateInterpolation = ((after-before));
		//apply it:
		transform.localPosition-=updateInterpolation;
		// Restarts the ease so the offset goes back to zero over pulseTime.
		time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		time+=Time.deltaTime;
		if(time <= pulseTime) {
			transform.localPosition = Vector3.Lerp(-updateInterpolation, Vector3.zero, time/(pulseTime));
		} else {
			transform.localPosition = Vector3.zero;
		}
	}
}
