using System.IO;
using UnityEngine;

/// <summary>
/// The phone's storage folders, kept under the app's data path; each is created on first use, as
/// the phone already has them.
/// </summary>
public static class AndroidHelpers
{
    public static string InternalStoragePath
    {
        get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Storage")).FullName; }
    }

    public static string GlobalPicturesPath
    {
        get { return Directory.CreateDirectory(Path.Combine(InternalStoragePath, "Pictures")).FullName; }
    }
}
