/*
 * Instantiates prefabs from Resources under a parent. Each prefab path is loaded only once and
 * then cached, and each instance is named by how many times that path has been instantiated.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UnityHelpers{

	// Normal InstantiatePrefab - http://answers.unity3d.com/questions/1090102/instantiate-child-gameobjects-automatically-with-a.html
	static Dictionary<string, int> mLoadedPrefabsCount = new Dictionary<string, int>();
	static Dictionary<string, Object> mLoadedPrefabs = new Dictionary<string, Object>();

	public static GameObject InstantiatePrefab(string prefabName, Transform parent)
	{
		if (mLoadedPrefabsCount.ContainsKey(prefabName)) {
            mLoadedPrefabsCount[prefabName]++;
		} else {
			Object loadedPrefab = Resources.Load(prefabName);
			// A missing prefab throws before anything is cached, so a later call tries the load
			// again.
			if (loadedPrefab == null) {
				throw new System.Exception("[InstantiatePrefab] Prefab not found: " + prefabName);
			}
			mLoadedPrefabsCount[prefabName] = 1;
			mLoadedPrefabs[prefabName] = loadedPrefab;
		}
		var instance = Object.Instantiate(mLoadedPrefabs[prefabName], parent);
		var count = mLoadedPrefabsCount[prefabName];
		// The first instance keeps the bare name and later ones append the running count, for
		// example "Enemy", "Enemy 2", "Enemy 3".
		instance.name = count == 1 ? prefabName : prefabName + " " + count;
		// If the loaded resource is not a GameObject, this cast returns null.
		return instance as GameObject;
	}

}
