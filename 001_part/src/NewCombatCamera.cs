using UnityEngine;

public class NewCombatCamera : MonoBehaviour {

	//Zoom/movement variables
	public Vector3 offset;
	public Vector3 desiredTarget;
	public Vector3 target;
	public Vector3 targetLimits;
	private Vector3 targetMoveVelocity;
	public float xDegrees = 0.0f;
	private float yDegrees = 0.0f;
	private float currentDistance = 0;
	public float desiredDistance;
	public float maxDistance = 20f;
	public float minDistance = .6f;
	public float zoomDampening = 5.0f;
	private float currentDistanceVelocity; 
	public int yMinLimit = 10;
	public int yMaxLimit = 80;
	public int zoomRate = 40;
	public float panSpeed = 0.3f;
	private Quaternion desiredRotation;
	private Vector3 position;
	public bool cameraActive = true;
	public bool collectInput = true;
	
	//Support variables for keeping track of mouse/finger movement
	private Vector3 mousePosition;
	private Vector3 lastMousePosition;
	private Vector3 mouseDelta;
	private float lastFingerDistance;
	private bool zooming;
	
	// Use this for initialization
	void Start () {
		//Find out where the center of a plane is by casting a ray from the center of the screen
		Plane playerPlane = new Plane(Vector3.up, Vector3.zero);
		Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width/2, Screen.height/2, 0));
		float hitdist = 0.0f;
		Vector3 hitpoint = Vector3.zero;
		if (playerPlane.Raycast (ray, out hitdist)) {
			hitpoint = ray.GetPoint (hitdist);
		}
		target = hitpoint;
		
		yDegrees = ClampAngle(yDegrees, yMinLimit, yMaxLimit);
		
		currentDistance = desiredDistance;
		
		//Smooth calculation of how much to lower camera angle depending on current zoom distance
		this.yDegrees = Mathf.LerpAngle (yMinLimit, yMaxLimit, desiredDistance / (maxDistance-minDistance));
		this.desiredRotation = Quaternion.Euler(yDegrees, xDegrees, 0);
	}
	
	void LateUpdate () {
		if (collectInput) {
			// Input is taken unless a window is open in NewVillage, and never while the
			// tutorial shows.
			if ((!GlobalUIManager.someWindowIsOn)||(GlobalUIManager.loadedLevelName != "NewVillage"))
			if (!TutorialAgent.isVisible) {
				//Zoom in and out with scroll wheel (or with phone pinching)
				if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)) {
					if (Input.touchCount == 2) {
						// Resets the baseline when a second finger lands so the first pinch frame
						// does not jump.
						if ((Input.touches[0].phase == TouchPhase.Began ) || (Input.touches[1].phase == TouchPhase.Began)) {
							lastFingerDistance = Vector2.Distance (Input.touches[0].position, Input.touches[1].position);
							zooming = true;
						}
						float newFingerDistance = Vector2.Distance (Input.touches[0].position, Input.touches[1].position);
						if ((Input.touches[0].phase == TouchPhase.Moved ) || (Input.touches[1].phase == TouchPhase.Moved)) {
							// Fingers moving apart shrink desiredDistance, zooming in; 0.2 scales
							// pixels to world distance.
							desiredDistance += (lastFingerDistance - newFingerDistance) * 0.2f;
						}
						lastFingerDistance = newFingerDistance;
					}
				}
				else
					desiredDistance -= (Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate*Mathf.Abs(desiredDistance));
				
				//Move camera around
				if (Input.GetButtonDown("Fire1") && Input.touchCount != 2) {
					lastMousePosition = Input.mousePosition;
				}
				else if (Input.GetButton("Fire1") && Input.touchCount != 2 && cameraActive) {
					// After a pinch the stored position is stale; resetting it stops a jump when
					// panning resumes.
					if (zooming) {
						lastMousePosition = Input.mousePosition;
						zooming = false;
					}
					mouseDelta = Input.mousePosition - lastMousePosition;
					lastMousePosition = Input.mousePosition;
					// Normalizing by screen size makes panning speed independent of resolution.
					Vector3 camMove = new Vector3(mouseDelta.x/Screen.width, 0, mouseDelta.y/Screen.height);
					Quaternion usedRot = Quaternion.Euler(0,transform.rotation.eulerAngles.y,0);
					camMove = usedRot * camMove;
					// Sqrt of distance makes panning faster when zoomed out; 450 is a tuning
					// factor.
					desiredTarget -= camMove * panSpeed * Time.deltaTime*Mathf.Sqrt(currentDistance)*450.0f;
				}
			}
		}
		if (cameraActive) {
			//Smooth Y rotation angle depeding on zoom height
			yDegrees = Mathf.LerpAngle (yMinLimit, yMaxLimit, (currentDistance-minDistance) / (maxDistance-minDistance));
			this.desiredRotation = Quaternion.Euler(yDegrees, xDegrees, 0);
			transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * 15.0f);
			
			//Smooth zoom
			desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
			currentDistance = Mathf.SmoothDamp(currentDistance, desiredDistance, ref currentDistanceVelocity, 0.1f);
			
			//Smooth position
			target = Vector3.SmoothDamp(target, desiredTarget, ref targetMoveVelocity, 0.1f);
			// Clamping happens after SmoothDamp, so target may lag one frame past the limits.
			desiredTarget.x = Mathf.Clamp (desiredTarget.x, -targetLimits.x, targetLimits.x);
			desiredTarget.z = Mathf.Clamp (desiredTarget.z, -targetLimits.z, targetLimits.z);
			
			// Height is fixed to targetLimits.y; only x and z pan.
			desiredTarget.y = targetLimits.y;
			
			// The camera sits currentDistance behind the target along its view direction, plus
			// offset.
			transform.position = target - transform.rotation * Vector3.forward * currentDistance + offset;
		}
	}
	float ClampAngle(float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
