// Stand-in for UnityEngine's Camera (an orthographic camera mapping screen pixels to world units) and 3D physics
// (Collider, BoxCollider, RaycastHit, Physics.Raycast against the active BoxColliders).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the height of the view, in world units (the scene's orthographic size).
        private const float HALF_HEIGHT = 5f;

        // The enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        private float PixelsPerUnit { get { return Screen.height / (2f * HALF_HEIGHT); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width * 0.5f) / PixelsPerUnit,
                cam.y + (position.y - Screen.height * 0.5f) / PixelsPerUnit,
                cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) * PixelsPerUnit + Screen.width * 0.5f,
                (position.y - cam.y) * PixelsPerUnit + Screen.height * 0.5f,
                position.z - cam.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(p, transform.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // World-space box from the transform's position and scale (rotation left aside).
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, new Vector3(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
                return new Bounds(transform.position + Vector3.Scale(center, scale), s);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        // The nearest enabled BoxCollider on an active object that the ray enters within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                if (Intersect(origin, dir, box.bounds, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = box, point = origin + dir * distance, distance = distance };
                }
            }
            return found;
        }

        private static bool Intersect(Vector3 origin, Vector3 dir, Bounds b, out float distance)
        {
            float tMin = 0f, tMax = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tMin = System.Math.Max(tMin, t1);
                tMax = System.Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    distance = 0f;
                    return false;
                }
            }
            distance = tMin;
            return true;
        }
    }
}
