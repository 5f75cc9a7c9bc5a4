// Part of the Unity engine stand-in: scene loading (UnityEngine.SceneManagement, AsyncOperation).
// A load happens at the end of the frame: the old scene's objects are destroyed and
// EngineLoop.SceneBuilder (the start) builds the new one.

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone { get; set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        internal static string sActiveScene = "";

        public static Scene GetActiveScene()
        {
            return new Scene(sActiveScene);
        }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestLoad(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            EngineLoop.RequestLoad(sceneName, operation);
            return operation;
        }
    }
}
