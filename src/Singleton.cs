/*
 * Gives each MonoBehaviour type T one lazily found instance. The first read of Instance searches
 * the loaded objects and takes a single match. If there are several, it logs an error and takes
 * the last one. If there are none, it adds a new T to a hidden container kept across scene loads.
 */
using UnityEngine;

public class Singleton<T> : SingletonBehaviour where T : MonoBehaviour
{
	private static object mInstanceAccessLock = new object();
	private static T mInstance;

	public static bool InstanceAcquired
	{
		get
		{
			// ReferenceEquals bypasses Unity's overloaded ==, so this stays true after the
			// instance is destroyed, while the == null check in Instance would search again.
			return !ReferenceEquals(mInstance, null);
		}
	}
  	public static T Instance
  	{
    	get
    	{
      		if (mInstance == null)
      		{
        		lock (mInstanceAccessLock)
        		{
          			if (mInstance == null)
          			{
            			// This operation is very costly, therefor it was added in a lock

						var o = FindObjectsOfType(typeof(T));
						if (o.Length == 1)
						{
							mInstance = (T)o[0];
						}
						else if (o.Length == 0)
						{
							mInstance = SingletonExtensions.SingletonContainer.AddComponent<T>();
						}
						else
						{
							Debug.LogError(string.Format("Multiple instances of {0} in scene. Picking the last one.", typeof(T).Name));
							mInstance = (T)o[o.Length - 1];
						}
          			}
        		}
      		}

      		return mInstance;
		}
	}

	public int CountInstances()
	{
		var count = Object.FindObjectsOfType<Singleton<T>>().Length;
		Log.df("Found {0} Instances of {1}", count.ToString(), GetType().Name);
		return count;
	}
}

internal static class SingletonExtensions
{
	private static object mSingletonContainerAccessLock = new object();
	private static GameObject mSingletonContainer;

	internal static GameObject SingletonContainer
	{
		get
		{
			lock (mSingletonContainerAccessLock)
			{
				if (mSingletonContainer == null)
				{
					mSingletonContainer = new GameObject("Singleton Container");
					// The container is hidden in the hierarchy and is created again if it has been
					// destroyed.
					mSingletonContainer.hideFlags = HideFlags.HideInHierarchy;
					GameObject.DontDestroyOnLoad(mSingletonContainer);
				}
			}

			return mSingletonContainer;
		}
	}
}

public class SingletonBehaviour : MonoBehaviour
{
}
