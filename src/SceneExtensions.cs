using System;
using UnityEngine.SceneManagement;

public static class SceneExtensions
{
    public static bool IsActive(this Scenes scene)
    {
        // The enum member name must equal the scene name exactly.
        return SceneManager.GetActiveScene().name == scene.ToString();
    }

    /// <summary>
    /// Loads the referenced scene either syncronously or async
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="loadAsync">If true the scene will be loaded asyncronously</param>
    /// <returns>Async operation if the scene is loaded async, null otherwise</returns>
    public static UnityEngine.AsyncOperation Load(this Scenes scene, bool loadAsync)
    {
        // Single mode unloads every other loaded scene.
        if (loadAsync)
            return SceneManager.LoadSceneAsync(scene.ToString(), LoadSceneMode.Single);
        else
        {
            SceneManager.LoadScene(scene.ToString());
            return null;
        }
    }
}
