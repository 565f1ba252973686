// Stand-in for the Unity engine: scene loading from the scripts the host registered (headless).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly Headless.SceneData data;
        internal Scene(Headless.SceneData data) { this.data = data; }
        public string name { get { return data != null ? data.name : null; } }
        public bool IsValid() { return data != null && data.loaded; }
        /// <summary>
        /// A scene without data gives an empty array here, where Unity throws for a scene that is
        /// not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : Headless.Roots(data).ToArray(); }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data != null ? data.handle : 0; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene> sceneUnloaded;
        internal static void RaiseUnloaded(Headless.SceneData s) { sceneUnloaded?.Invoke(new Scene(s)); }
        public static Scene GetActiveScene() { return new Scene(Headless.activeScene); }
        public static Scene GetSceneByName(string name) { return new Scene(Headless.loadedScenes.FirstOrDefault(s => s.name == name)); }
        public static bool SetActiveScene(Scene scene)
        {
            // In this stub a scene is valid only once it is loaded; Unity also counts a scene that
            // is still loading as valid, which isLoaded tells apart.
            if (!scene.IsValid()) return false;
            Headless.activeScene = scene.data;
            return true;
        }
        /// <summary>Loading happens at the end of the frame, as in the player.</summary>
        public static void LoadScene(string sceneName) { Headless.QueueLoad(sceneName, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Headless.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Headless.QueueLoad(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Headless.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            if (scene.IsValid()) Headless.UnloadScene(scene.data, op); else op.isDone = true;
            return op;
        }
    }
}
