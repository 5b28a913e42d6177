/*
 * Pans the camera over the ground plane while Fire1 is held: mouse movement, scaled by frame time,
 * shifts an offset added to the starting position, opposite to the drag.
 */
using UnityEngine;

public class VillageSceneCamera : MonoBehaviour {
    public float panningSpeed = 100.0f;

    Vector3 startingPos;
    Vector3 offset = new Vector3(0, 0, 0);

    bool moving = false;

    Vector3 lastMousePos;

	// Use this for initialization
	void Start () {
        startingPos = transform.position;
	}
	
	void LateUpdate () {
        Vector3 pos = Input.mousePosition;

        if(Input.GetButtonDown("Fire1"))
        {
            moving = true;
        }
        if(Input.GetButtonUp("Fire1"))
        {
            moving = false;
        }

        if(moving)
        {
            offset.x += (lastMousePos.x - pos.x) * Time.deltaTime;
            offset.z += (lastMousePos.y - pos.y) * Time.deltaTime;
        }

        // This is updated every frame, even when not dragging, so a drag's first frame starts from
        // the current point.
        lastMousePos = pos;

        transform.position = startingPos + offset;
	}
}
