/*
 * Lets any thread queue actions with PostToUnity; the Update of a CallService component runs them
 * once per frame. Queued actions are moved into a second list under the lock and run outside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityBroker {
    public class CallService : MonoBehaviour {
        void Update() {
			ExecuteUnityCalls();
		}
    }

	static List<Action> mUnityCalls = new List<Action>();
	static List<Action> mSubUnityCalls = new List<Action>();

	static void ExecuteUnityCalls() {
        if (mUnityCalls.Count == 0) return;
		lock (mUnityCalls) {
			mSubUnityCalls.AddRange(mUnityCalls);
			mUnityCalls.Clear();
		}
		// If an action throws, finally still empties the batch, so the actions after it are
		// dropped and the exception escapes Update.
		try {
			foreach (var unityCall in mSubUnityCalls) {
				unityCall.Invoke();
			}
		} finally {
			mSubUnityCalls.Clear();
		}
	}

	public static void PostToUnity(Action action) {
		lock (mUnityCalls) {
			mUnityCalls.Add(action);
		}
	}
}
