public class RotateTowardCamera : UnityEngine.MonoBehaviour {
    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
        // Copies the main camera's rotation every frame so the object faces it.
        transform.rotation = UnityEngine.Camera.mainCamera.transform.rotation;
    }
}
