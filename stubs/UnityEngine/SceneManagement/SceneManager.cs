// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built from the scene list that the start
// registers (in place of the editor's build settings); loading one destroys the objects of the scenes left.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity's AsyncOperation reports progress while a scene loads; here progress stays 0 until
    /// Finish runs and then jumps to 1.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public string name { get { return data == null ? null : data.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public GameObject[] GetRootGameObjects() { return Engine.Roots(data).ToArray(); }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }
        public static Scene[] GetAllScenes() { return Engine.LoadedScenes.Where(s => s != Engine.DontDestroyScene).Select(s => new Scene(s)).ToArray(); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.RequestLoad(sceneBuildIndex, mode, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(Index(sceneName), mode, null); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, mode, op);
            return op;
        }

        static int Index(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            if (completed != null) completed(this);
        }
    }
}
