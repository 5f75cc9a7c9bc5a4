/*
 * Boots the services once per process. On the first Start it sets up the store, adds the
 * UnityBroker.CallService component, and adds every non-interface type in Assembly-CSharp
 * assignable to DreamSceneScript as a component on a persistent "Dream Plugins" object.
 */
using System;
using System.Reflection;

using Dreams;
using SceneScripts;
using UnityEngine;

using System.Linq;

public class Sandman : Singleton<Sandman>, IUndestructible
{
	private static bool mInitialized = false;

	void Start()
	{
		if (!mInitialized)
		{
			StartDreamServices();
			StartSceneScripts();
			// Set only after both steps, so if either one throws, a later Start tries again.
			mInitialized = true;
		}
	}

	void StartDreamServices()
	{
		Dreams.Store.Instance.SetupShop();

		gameObject.AddComponent<UnityBroker.CallService>();
	}

	void StartSceneScripts()
	{
		var pluginObject = new GameObject();
		pluginObject.name = "Dream Plugins";
		DontDestroyOnLoad(pluginObject);

		var baseType = typeof(DreamSceneScript);
		var clientLib = AppDomain.CurrentDomain.GetAssemblies()
			.FirstOrDefault(x => x.GetName().Name == "Assembly-CSharp");

		foreach (var type in clientLib.GetTypes())
		{
			if (baseType.IsAssignableFrom(type) && !type.IsInterface)
			{
				try
				{
					var result = pluginObject.AddComponent(type);

					if (result == null)
					{
						Debug.LogError("(Dreams) Could not instantiate script plugin: " + type);
					}
					else
						if (!Application.isEditor)
					{
						Debug.Log("[Dreams] Scene plugin installed: " + type.ToString());
					}
				}
				catch (Exception e)
				{
					// A failing type is logged and the loop moves on to the remaining types.
					Debug.LogError("(Dreams) Type error for script plugin: " + type + "\n" + e);
				}
			}
		}
	}
}
