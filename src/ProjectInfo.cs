/*
 * Static shortcuts to the bundle identifier and version from Unity's Application.
 */
using System;
using UnityEngine;

public static class ProjectInfo
{
	public static string AndroidBundleName
	{
		get
		{
			return Application.bundleIdentifier;
		}
	}

	public static Version ApplicationVersion
	{
		get { return new Version(Application.version); }
	}
}
