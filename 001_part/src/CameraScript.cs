/*
 * Orbit-style camera that, while cameraActive, turns pinch or scroll-wheel input into a zoom
 * distance and drag input into a pan target, then eases toward both each LateUpdate. Start sets
 * the pan target to the point where the screen centre meets the y=0 plane. Pitch is not set by the
 * user: it is derived from the current distance, so zooming out tilts the view further down. The
 * desiredTarget/target and desiredDistance/currentDistance pairs hold the input goals and the
 * smoothed values. The final position is the target backed off along the view direction, plus
 * offset.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
	
	public Vector3 offset;
	/// <summary>
	/// Pan goal, clamped to targetLimits each frame; target follows it through SmoothDamp.
	/// </summary>
	public Vector3 desiredTarget;
	public Vector3 target;
	private Vector3 targetMoveVelocity;
	public Vector3 targetLimits;
	
	public float xDegrees = 0.0f;
	private float yDegrees = 0.0f;
	
	private float currentDistance = 0.0f;
	/// <summary>
	/// Zoom goal, clamped to [minDistance, maxDistance] each LateUpdate; currentDistance is the
	/// smoothed value actually used for placement and pitch.
	/// </summary>
	public float desiredDistance = 0.0f;
	private float currentDistanceVelocity = 0.0f;
	
	private Quaternion desiredRotation;
	Vector3 position = Vector3.zero;
	Vector3 mousePosition;
	Vector3 lastMousePosition;
	Vector3 mouseDelta = Vector3.zero;
	
	public GUISkin skin;
	/// <summary>
	/// Finger spacing from the previous frame, compared with the current spacing to turn a pinch
	/// into a zoom step.
	/// </summary>
	float lastFingerDistance;
	
	public Texture2D[] arrows;
	
	public float maxDistance = 20;
	public float minDistance = 0.6f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	
	public int yMinLimit = 10;
	public int yMaxLimit = 80;

	public int zoomRate = 40; 
	
	public float panSpeed = 0.3f;
	public float zoomDampening = 5.0f;
	
	public bool cameraActive = false;
	
	/// <summary>
	/// Set when a second finger lands, so the next drag resets lastMousePosition instead of jumping
	/// from the pre-pinch position.
	/// </summary>
	bool zooming = false;


	void Awake () {
	}

	void Start () {
		Plane playerPlane = new Plane(Vector3.up, Vector3.zero);
		// Casts from the screen centre onto the horizontal plane through the origin; if the ray
		// misses, the target stays at the origin.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2, 0));
		float hitDistance = 0.0f;
		Vector3 groundPoint = Vector3.zero;
		
		if (playerPlane.Raycast(ray, out hitDistance)) {
			groundPoint = ray.GetPoint(hitDistance);
		}
		target = groundPoint;
		desiredTarget = target;
		yDegrees = ClampAngle(yDegrees, yMinLimit, yMaxLimit);
		currentDistance = desiredDistance;
		// LerpAngle clamps its factor to 0..1. With desiredDistance 10, min 0.6 and max 20, the
		// factor is 10/19.4 ≈ 0.52, giving a pitch of about 10 + 0.52·70 ≈ 46 degrees.
		yDegrees = Mathf.LerpAngle(yMinLimit, yMaxLimit, desiredDistance/(maxDistance-minDistance));
		
		desiredRotation = Quaternion.Euler(yDegrees, xDegrees, 0);
	}
	
	void OnGUI () {
	}

	void LateUpdate () {
		if(cameraActive) {
			// On Android and iPhone, zoom comes from a two-finger pinch. Elsewhere the scroll
			// wheel is used, scaled by |desiredDistance| so each step moves a share of the current
			// distance.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if(Input.touchCount == 2) {//Zoom
					if(Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began) {
						lastFingerDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
						zooming = true;
					}
					float fingerDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
					if(Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved) {
						// Fingers spreading apart shrink the distance: spacing going from 100 to
						// 150 pixels gives (100-150)·0.2 = -10.
						desiredDistance+=  (lastFingerDistance-fingerDistance)*0.2f;
					}
					lastFingerDistance = fingerDistance;
				}

			} else {
				//Zoom
				desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate*Mathf.Abs(desiredDistance);
			}
			
		
			//Translating
			if(Input.GetButtonDown("Fire1") && Input.touchCount!=2) {//Mouse down
				lastMousePosition = Input.mousePosition;
			}

			else if(Input.GetButton("Fire1") && Input.touchCount!=2) {//Mouse hold
				if(zooming) {
					lastMousePosition = Input.mousePosition;
					zooming = false;
				}
				mouseDelta = Input.mousePosition-lastMousePosition;
				lastMousePosition = Input.mousePosition;
				
	            // Dividing by screen size makes the pan a share of the screen at any resolution.
	            // Rotating by yaw only makes dragging move along the ground relative to the
	            // camera's facing.
	            Vector3 translation = new Vector3(mouseDelta.x/Screen.width, 0, mouseDelta.y/Screen.height);
	            Quaternion right = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
	            translation = right * translation;
	            // Subtracting makes the scene follow the drag, and sqrt(currentDistance) pans
	            // faster when zoomed out.
	            desiredTarget -= translation * Time.deltaTime * Mathf.Sqrt(currentDistance)*600;
	        }


			//Rotation
			yDegrees = Mathf.LerpAngle(yMinLimit, yMaxLimit, currentDistance/(maxDistance-minDistance));
	
			desiredRotation = Quaternion.Euler(yDegrees, xDegrees, 0);
			// Eases with factor deltaTime·15, so at 60 frames per second about a quarter of the
			// remaining angle is covered each frame.
			transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * 15); 
	
			//Zooming
			desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
			// Clamping before smoothing keeps currentDistance heading into range;
			// currentDistanceVelocity carries SmoothDamp state across frames.
			currentDistance = Mathf.SmoothDamp(currentDistance, desiredDistance, ref currentDistanceVelocity, 0.1f);
			
			//Position the camera
			target = Vector3.SmoothDamp(target, desiredTarget, ref targetMoveVelocity, 0.1f);
			
			// target.x is held at 0 after smoothing, while desiredTarget is clamped on x and z and
			// pinned to targetLimits.y.
			target.x = 0.0f;
			desiredTarget.x = Mathf.Clamp(desiredTarget.x, -targetLimits.x, targetLimits.x);
			desiredTarget.z = Mathf.Clamp(desiredTarget.z, -targetLimits.z, targetLimits.z);
			desiredTarget.y = targetLimits.y;

			transform.position = target - transform.rotation * Vector3.forward * currentDistance + offset;
		}
	}
	
	/// <summary>
	/// Wraps once by 360, then clamps: 370 becomes 10 and stays 10 within [10, 80], while 800 only
	/// wraps to 440 before clamping.
	/// </summary>
	float ClampAngle(float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
