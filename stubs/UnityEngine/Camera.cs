// Stand-in for the Unity engine (UnityEngine): Camera with a perspective projection (looks along its +Z).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        // Half the screen height in view-plane units at distance 1.
        float HalfHeight { get { return (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180.0); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Matrix4x4 toCamera = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            Vector3 p = toCamera.MultiplyPoint3x4(position);
            float pixelsPerUnit = Screen.height * 0.5f / HalfHeight;
            return new Vector3(Screen.width * 0.5f + p.x / p.z * pixelsPerUnit,
                Screen.height * 0.5f + p.y / p.z * pixelsPerUnit, p.z);
        }

        // The ray starts on the near plane; the screen point's z is ignored.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float unitsPerPixel = HalfHeight / (Screen.height * 0.5f);
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * unitsPerPixel,
                (position.y - Screen.height * 0.5f) * unitsPerPixel, 1f);
            Vector3 direction = (transform.rotation * local).normalized;
            Vector3 origin = transform.position + transform.rotation * (local * nearClipPlane);
            return new Ray(origin, direction);
        }
    }
}
