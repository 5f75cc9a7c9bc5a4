// Part of the Unity engine stand-in: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour) and the script attributes. The frame loop that drives it is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int sNextId;
        private readonly int mId = System.Threading.Interlocked.Increment(ref sNextId);
        private string mName = "";
        internal bool mDestroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return mId;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            var o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.QueueDestroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.mDontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, Tuple.Create(position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, Tuple.Create(position, rotation));
        }

        /// <summary>Components of the type on active objects of the scene (placeholders excluded).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.sObjects)
            {
                if (go.mDestroyed || !go.activeInHierarchy || go.Inert)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                    continue;
                }
                foreach (var c in go.mComponents)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        /// <summary>The activity the lifecycle last saw (Awake/OnEnable ran for it).</summary>
        internal bool mLive;
        internal bool mDontDestroy;
        internal bool mDestroying;
        /// <summary>Stands for an object that a scene would hold; its scripts are not run.</summary>
        internal bool mPlaceholder;
        /// <summary>The root of a prefab made in code (EngineLoop.NewPrefab): outside the scene.</summary>
        internal bool mAsset;
        private Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            mLive = true;
        }

        internal GameObject(string name, bool placeholder)
        {
            this.name = name;
            mPlaceholder = placeholder;
            // With no scene files to tell UI objects from others, every object gets a RectTransform.
            mTransform = new RectTransform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineLoop.sObjects.Add(this);
        }

        /// <summary>Placeholders and prefab trees: their scripts do not run and Find does not see them.</summary>
        internal bool Inert
        {
            get { return mPlaceholder || transform.root.gameObject.mAsset; }
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = mTransform; t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed)
            {
                return;
            }
            mActiveSelf = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return EngineLoop.AddComponent(this, type, null);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(mTransform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.mGameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.mGameObject.mComponents.OfType<T>());
            foreach (var child in t.mChildren)
            {
                Collect(child, includeInactive, found);
            }
        }

        /// <summary>Calls the named method, of any visibility, on each script of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var mono in mComponents.OfType<MonoBehaviour>().ToArray())
            {
                EngineLoop.CallByName(mono, methodName);
            }
        }

        /// <summary>
        /// This walk checks inactive objects too, while Unity's parameterless GetComponentInParent
        /// returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = mTransform; t != null; t = t.mParent)
            {
                var c = t.mGameObject.mComponents.OfType<T>().FirstOrDefault();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return mGameObject.GetComponentsInChildren<T>(false);
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                var mono = this as MonoBehaviour;
                if (mono != null)
                {
                    EngineLoop.EnabledChanged(mono);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mEnableCalled;
        internal bool mStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, c => c.mRoutine == routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, whereas Unity's HeaderAttribute keeps it in a public
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only the one-type form exists here; Unity also has two- and three-type constructors that
        /// fill m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
