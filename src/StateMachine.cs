/*
 * Builds a state machine from an object's methods. Setup finds every method marked [When(state)],
 * maps its state to that method, and at once invokes the initial state's handler. Each handler
 * receives the StateMachine, so it can read Data or call ChangeState, which runs the next handler
 * synchronously, so nested transitions recurse. States are dictionary keys, so equal values such
 * as the same enum member select the same handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class StateMachine
{
	static Type ATTR_TYPE = typeof(When);
	static Type MACHINE_TYPE = typeof(StateMachine);

	private const BindingFlags METHOD_FLAGS = 
		BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public;

	private bool mDebugMode;

	private object mMachineInstance;
	private object mState;

	private object[] mExecutionParams;

	private Dictionary<object, MethodInfo> mStates = new Dictionary<object, MethodInfo>();
	private Context mContext = new Context();

	public class Context
	{
		private Dictionary<string, object> mData = new Dictionary<string, object>();

		public object this[string key]
		{
			// Reading a key that was never set throws KeyNotFoundException.
			get { return mData[key]; }
			set { mData[key] = value; }
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class When : Attribute
	{
		private object mState;

		public When(object state)
		{
			mState = state;
		}

		public object State { get { return mState; } }
	}

	// Hide constructor
	private StateMachine(object machineInstance, object initialState, bool debugMode)
	{
		mDebugMode = debugMode;

		mMachineInstance = machineInstance;
		var type = machineInstance.GetType();

		// Find states
		foreach (var method in machineInstance.GetType().GetMethods(METHOD_FLAGS))
		{
			var attr = method.GetCustomAttributes(ATTR_TYPE, true).FirstOrDefault();
			if (attr == null)
				continue;

			var parameters = method.GetParameters();
			// A handler like void Idle(StateMachine m) passes, while void Idle() or one with extra
			// parameters throws here.
			if (parameters.Length != 1 || parameters[0].ParameterType != MACHINE_TYPE)
			{
				throw new System.Exception(string.Format("[StateMachine] Wrong parameters for method {0}.{1}",
					type.Name, method.Name));
			}

			var state = (attr as When).State;

			// Override state if exists
			mStates[state] = method;

			if (mDebugMode)
			{
				Log.df("[StateMachine] Definition: {0} -> {1}.{2}", state, type.Name, method.Name);
			}
		}

		if (mStates.Count == 0)
		{
			throw new System.Exception("[StateMachine] No state definition found in " + type.Name);
		}

		// One argument array, holding this machine, is reused for every handler call.
		mExecutionParams = new object[] { this };

		if (mDebugMode)
		{
			Log.d("[StateMachine] Setting initial state to " + initialState);
		}

		ChangeState(initialState);
	}

	public Context Data { get { return mContext; } }

	public static StateMachine Setup(object machineDefinitionInstance, object initialState, bool debugMode = false)
	{
		return new StateMachine(machineDefinitionInstance, initialState, debugMode);
	}

	public void ChangeState(object newState)
	{
		mState = newState;

		if (mStates.ContainsKey(mState))
		{
			// Exceptions thrown by a handler reach the caller wrapped in
			// TargetInvocationException.
			mStates[mState].Invoke(mMachineInstance, mExecutionParams);
		}
		else
		{
			// mState already holds the unknown state when this throws.
			throw new System.Exception("[StateMachine] No state handler found for state " + mState);
		}
	}

	public void Finish()
	{
		// Only clears the current state; no handler runs.
		mState = null;

		if (mDebugMode)
		{
			Log.d("[StateMachine] Finished.");
		}
	}
}
