// Part of the Unity engine stand-in: Input (touches, mouse, keys), Screen, Camera, colliders and
// ray casts. EngineInput at the bottom is the stand-in's own driver (not Unity API): the start
// and the tests set the input of the next frame through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> sTouches = new List<Touch>();
        internal static bool sMouseDown, sMouseHeld;
        internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount
        {
            get { return sTouches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return sTouches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && sMouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && sMouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return sKeysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return sKeysDown.Contains(key);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>An orthographic camera: screen pixels map linearly onto the plane it looks at.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        /// <summary>The first enabled camera of the scene (the stand-in keeps no tags).</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }

        private Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    /// <summary>A box around its object: one unit scaled by the object's scale.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float distance;
            if (!enabled || !gameObject.activeInHierarchy || !bounds.IntersectRay(ray, out distance) || distance > maxDistance)
            {
                return false;
            }
            // The normal of the face hit: the axis on which the point lies furthest out.
            var b = bounds;
            Vector3 point = ray.GetPoint(distance), d = point - b.center, e = b.extents;
            float nx = e.x > 0 ? Math.Abs(d.x) / e.x : 0, ny = e.y > 0 ? Math.Abs(d.y) / e.y : 0, nz = e.z > 0 ? Math.Abs(d.z) / e.z : 0;
            Vector3 normal = nx >= ny && nx >= nz ? new Vector3(Math.Sign(d.x), 0, 0) : (ny >= nz ? new Vector3(0, Math.Sign(d.y), 0) : new Vector3(0, 0, Math.Sign(d.z)));
            hitInfo = new RaycastHit { point = point, normal = normal, distance = distance, collider = this };
            return true;
        }
    }

    public class Rigidbody : Component
    {
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of the scene on the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            var ray = new Ray(origin, direction);
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    /// <summary>
    /// Stand-in driver (not Unity API): input for the next frame. A tap is a touch that begins in
    /// one frame and ends in the next, with the mouse button going down and up with it, as on an
    /// Android phone, where Unity reports touches as the mouse too.
    /// </summary>
    public static class EngineInput
    {
        private static readonly Queue<Action> sPending = new Queue<Action>();
        private static Vector2? sHeld;
        private static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>();

        public static void Tap(Vector2 screenPos)
        {
            sPending.Enqueue(() => Press(screenPos, TouchPhase.Began));
            sPending.Enqueue(() => Press(screenPos, TouchPhase.Ended));
        }

        /// <summary>Presses (from the next frame on, until released) or releases a touch.</summary>
        public static void Hold(Vector2 screenPos, bool down)
        {
            sPending.Enqueue(() => Press(screenPos, down ? TouchPhase.Began : TouchPhase.Ended));
        }

        /// <summary>The key is down for the next frame.</summary>
        public static void Key(KeyCode key)
        {
            sKeys.Add(key);
        }

        public static void Clear()
        {
            sPending.Clear();
            sKeys.Clear();
            sHeld = null;
            Input.sTouches.Clear();
            Input.sKeysDown.Clear();
            Input.sMouseDown = Input.sMouseHeld = false;
        }

        private static void Press(Vector2 position, TouchPhase phase)
        {
            Input.sTouches.Clear();
            Input.sTouches.Add(new Touch { position = position, phase = phase });
            Input.mousePosition = position;
            Input.sMouseDown = phase == TouchPhase.Began;
            Input.sMouseHeld = phase != TouchPhase.Ended;
            sHeld = phase == TouchPhase.Ended ? (Vector2?)null : position;
        }

        internal static void BeginFrame()
        {
            Input.sTouches.Clear();
            Input.sMouseDown = false;
            Input.sMouseHeld = sHeld.HasValue;
            if (sPending.Count > 0)
            {
                sPending.Dequeue()();
            }
            else if (sHeld.HasValue)
            {
                Input.sTouches.Add(new Touch { position = sHeld.Value, phase = TouchPhase.Stationary });
            }
            Input.sKeysDown.Clear();
            Input.sKeysDown.UnionWith(sKeys);
            sKeys.Clear();
        }
    }
}
