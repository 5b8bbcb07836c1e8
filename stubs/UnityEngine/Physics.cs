// Stands in for Unity's physics queries, camera, screen, input and time: orthographic camera rays,
// raycasts against sphere and box colliders, and trigger enter checks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        // The nearest point of this collider to a world point, and how far a point inside may lie.
        internal virtual Vector3 ClosestPoint(Vector3 point) { return transform.position; }
        internal virtual float Radius { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 ClosestPoint(Vector3 point) { return transform.TransformPoint(center); }
        internal override float Radius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Quaternion rotation = transform.rotation;
            Vector3 scale = transform.lossyScale;
            Vector3 middle = transform.TransformPoint(center);
            Vector3 closest = middle;
            Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
            float[] half = { Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2, Math.Abs(size.z * scale.z) / 2 };
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = rotation * axes[i];
                closest += axis * Mathf.Clamp(Vector3.Dot(point - middle, axis), -half[i], half[i]);
            }
            return closest;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Scene.ActiveObjects().SelectMany(g => g.components.OfType<Collider>()).ToList();
        }

        /// <summary>The nearest non-trigger collider along the ray (a sphere test; a box counts by its nearest point).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Unlike Unity, which tests each collider's real shape, a box has zero radius here, so
            // a ray must pass exactly through the box's nearest point to the ray origin to hit it;
            // trigger colliders are always skipped, whereas Unity's default settings let raycasts
            // hit triggers.
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Colliders().Where(c => !c.isTrigger))
            {
                Vector3 toCenter = c.ClosestPoint(ray.origin) - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float miss = (toCenter - ray.direction * along).magnitude;
                float r = c.Radius;
                if (along < 0 || miss > r) continue;
                float distance = along - (float)Math.Sqrt(r * r - miss * miss);
                if (distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Sends OnTriggerEnter to both objects when a trigger first overlaps another collider.</summary>
        internal static void CheckTriggers()
        {
            // Only trigger against non-trigger pairs are tested and no Rigidbody is needed, and
            // only OnTriggerEnter is sent; Unity also reports OnTriggerStay and OnTriggerExit and
            // needs a Rigidbody on one of the pair.
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all.Where(c => !c.isTrigger))
                {
                    if (other.gameObject == trigger.gameObject) continue;
                    Vector3 center = other.ClosestPoint(trigger.transform.position);
                    if ((trigger.ClosestPoint(center) - center).magnitude > other.Radius + trigger.Radius) continue;
                    now.Add((trigger, other));
                    if (touching.Contains((trigger, other))) continue;
                    if (trigger.gameObject.activeInHierarchy) Scene.Send(trigger.gameObject, "OnTriggerEnter", other, true);
                    if (other.gameObject.activeInHierarchy) Scene.Send(other.gameObject, "OnTriggerEnter", trigger, true);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        /// <summary>The first active camera.</summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Treats the camera as orthographic, unrotated and filling the whole screen, whereas Unity
        /// uses its projection mode, rotation and viewport rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2 - 1) * HalfWidth,
                               p.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(((position.x - p.x) / HalfWidth + 1) / 2 * Screen.width,
                               ((position.y - p.y) / orthographicSize + 1) / 2 * Screen.height,
                               position.z - p.z);
        }

        /// <summary>
        /// The ray always points along world forward and ignores the camera's rotation, whereas
        /// Unity's ray follows the way the camera faces.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed starting sizes here, whereas Unity reports the real display or window size.
        /// </summary>
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored and no window changes, unlike Unity.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode { None, Escape, Space, Return }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Input as the host program sets it through Host.</summary>
    public static class Input
    {
        public static int touchCount { get { return Host.Touches.Count; } }
        public static Touch GetTouch(int index) { return Host.Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return Host.KeyDown(key); }
        public static DeviceOrientation deviceOrientation { get { return Host.orientation; } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
