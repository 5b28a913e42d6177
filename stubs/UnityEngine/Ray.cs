// Stand-in for the Unity engine (UnityEngine): Ray (origin and unit direction) and RaycastHit.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 rayOrigin;
        Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction) { rayOrigin = origin; rayDirection = direction.normalized; }

        public Vector3 origin { get { return rayOrigin; } set { rayOrigin = value; } }
        public Vector3 direction { get { return rayDirection; } set { rayDirection = value.normalized; } }

        public Vector3 GetPoint(float distance) { return rayOrigin + rayDirection * distance; }
    }

    /// <summary>
    /// The hit has no surface normal here, unlike Unity's RaycastHit, which has one.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
        public Collider collider;
    }
}
