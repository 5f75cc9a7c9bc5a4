/*
 * Static logging that writes to the Unity console and, once a Log instance exists, also mirrors
 * each line to an on-screen Text holding the last LogLimit lines. InstanceAcquired is checked
 * first, so logging never creates the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections.Generic;

public class Log : Singleton<Log>, IUndestructible
{
	public Text OutputText;

	private List<string> mLogs = new List<string>();
	public int LogLimit = 20;

	private void ShowOnText(string strLog)
	{
		if (OutputText == null)
			return;

		mLogs.Add(strLog);

		// With LogLimit 20, the 21st line drops the oldest one.
		while (mLogs.Count > LogLimit)
		{
			mLogs.RemoveAt(0);
		}

		var builder = new StringBuilder();
		for (int i = 0; i < mLogs.Count; i++)
		{
			builder.AppendLine(mLogs[i]);
		}
			
		OutputText.text = builder.ToString();
	}

	public static void d(object log)
	{
		Debug.Log(log);

        if (Log.InstanceAcquired)
            Log.Instance.ShowOnText(log.ToString());

	}

	public static void df(String log, params object[] args)
	{
		Log.d(String.Format(log, args));
	}

	public static void e(object log)
	{
		Debug.LogError(log);

        if (Log.InstanceAcquired)
            Log.Instance.ShowOnText(log.ToString());
	}

	public static void ef(String log, params object[] args)
	{
		Log.e(String.Format(log, args));
	}
}
