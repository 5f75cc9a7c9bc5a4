/*
 * Fixed ring of objects created up front and handed out in turn by PickNext, with no release step;
 * with cap 3 the picks are indices 0, 1, 2, 0, 1. An empty pool throws on every pick.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberedPool<T>
{
	public delegate T FactoryFunc(int index);

	private List<T> mPool = new List<T>();
	private int mCurrent = -1;

	public NumberedPool(int cap, string prefab, Transform parent)
	{
		var isGameObject = typeof(T) == typeof(GameObject);
		for (var i = 0; i < cap; i++)
		{
			var go = UnityHelpers.InstantiatePrefab(prefab, parent);
			// The cast goes through object because a GameObject cannot be converted to a generic T
			// directly.
			mPool.Add(isGameObject ? (T)(object)go : go.GetComponent<T>());
		}
	}

	public NumberedPool(int cap, GameObject original, Transform parent)
	{
		var isGameObject = typeof(T) == typeof(GameObject);
		for (var i = 0; i < cap; i++)
		{
			var go = Object.Instantiate(original, parent);
			mPool.Add(isGameObject ? (T)(object)go : go.GetComponent<T>());
		}
	}

	public NumberedPool(int cap, FactoryFunc factory)
	{
		for (var i = 0; i < cap; i++)
		{
			mPool.Add(factory(i));
		}
	}

	int PoolSize { get { return mPool.Count; } }

	public T PickNext()
	{
		if (mPool.Count == 0)
		{
			throw new System.Exception("[NumberedPool] There is no object in pool");
		}

		if (++mCurrent == mPool.Count)
		{
			mCurrent = 0;
		}

		return mPool[mCurrent];
	}
}
