// Stand-in for the Unity engine (UnityEngine): Collider, MeshCollider, BoxCollider and Physics ray casts against world-aligned boxes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        // The box: centred on transform.position + center, size scaled by the transform's lossyScale.
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal bool InScene
        {
            get
            {
                if (!enabled) return false;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Every collider, MeshCollider included, is tested as a box aligned to the world axes,
        /// ignoring rotation and sharedMesh, whereas Unity tests each collider's real shape as it
        /// is rotated.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!InScene) return false;
            Vector3 scale = transform.lossyScale;
            Vector3 mid = transform.position + center;
            float[] half = { System.Math.Abs(size.x * scale.x) * 0.5f, System.Math.Abs(size.y * scale.y) * 0.5f, System.Math.Abs(size.z * scale.z) * 0.5f };
            float[] c = { mid.x, mid.y, mid.z };
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - half[i], hi = c[i] + half[i];
                if (d[i] == 0f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
            }
            // A ray starting inside the box does not hit it.
            if (tNear > tFar || tNear < 0f) return false;
            float distance = tNear * ray.direction.magnitude;
            if (distance > maxDistance) return false;
            hitInfo.point = ray.origin + ray.direction * tNear;
            hitInfo.distance = distance;
            hitInfo.transform = transform;
            hitInfo.collider = this;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class BoxCollider : Collider
    {
    }

    public static class Physics
    {
        // The nearest hit over the colliders of all live objects in the scene (clones included).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject g in Engine.SceneObjects())
            {
                foreach (Component c in g.components.ToArray())
                {
                    RaycastHit hit;
                    Collider col = c as Collider;
                    if (col != null && col.Raycast(ray, out hit, float.PositiveInfinity) && (!found || hit.distance < hitInfo.distance))
                    {
                        hitInfo = hit;
                        found = true;
                    }
                }
            }
            return found;
        }
    }
}
