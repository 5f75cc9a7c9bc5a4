/*
 * Keeps one SharedData component alive across scenes and chooses the server base address. Awake
 * makes the first instance that wakes while the Loading scene is active the static Data instance.
 * If it wakes in any other scene while no instance exists, it loads the Loading scene instead.
 * GetServerAddress honours the Server field only in the editor or in debug builds, and release
 * builds always get the public address.
 */
using System;
using GameSaveData;
using Dreams;
using UnityEngine;

public enum ServerChoice
{
    Public, // public server
    Zenvobex, // developer server
    Local, // localhost
    Test // test server
}
public class SharedData : MonoBehaviour
{

    public ServerChoice Server;
    static SharedData mInstance;

    public int NewPlayerID { get; set; }

    public static SharedData Data { get { return mInstance; } }

    void Awake()
    {
        // Any later copy returns here and does nothing, so the first registered instance stays in
        // place.
        if (mInstance != null) 
            return;

        if (SceneExtensions.IsActive(Scenes.Loading))
        {
            mInstance = this;
            DontDestroyOnLoad(this);
        }
        else
            SceneExtensions.Load(Scenes.Loading, false);
    }


    // no need to call manually
    public static string GetServerAddress()
    {
        // This branch reads mInstance directly, so in the editor and in debug builds Awake must
        // have registered an instance before this is called.
        if (Application.isEditor || Debug.isDebugBuild)
        {
            switch (mInstance.Server)
            {

                case ServerChoice.Public:
                    return "http://gameservice.example/ssc/";
                case ServerChoice.Zenvobex:
                    return "http://192.168.1.105:5000";
                case ServerChoice.Local:
                    return "http://127.0.0.1:5000";
                case ServerChoice.Test:
                    return "http://192.168.1.241:21000";
                default:
                    // None of the four declared choices reaches this case; only an integer cast to
                    // ServerChoice outside those values does.
                    throw new Exception("[SharedData] Server address not configured in code: " + mInstance.Server.ToString());

            }
        }
        else
            return "http://gameservice.example/ssc/";


    }

}
