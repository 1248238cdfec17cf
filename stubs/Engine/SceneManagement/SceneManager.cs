// Stand-in for the Unity engine: scenes. The host registers each scene's builder (build order = order of
// registration); loads and unloads take effect at the start of the next frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public bool IsValid() => m_Data != null;

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_Data?.handle ?? 0;
    }

    public static class SceneManager
    {
        public static int sceneCount => Runtime.loaded.Count;

        public static Scene GetActiveScene() => new Scene(Runtime.ActiveSceneOrDefault());
        public static Scene GetSceneAt(int index) => new Scene(Runtime.loaded[index]);
        /// <summary>
        /// Only an exact name matches here, whereas Unity also accepts the scene's path as shown in
        /// the build settings. No match gives an invalid Scene.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(Runtime.loaded.FirstOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !Runtime.loaded.Contains(scene.m_Data))
            {
                return false;
            }
            Runtime.active = scene.m_Data;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = Runtime.registered.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            return Runtime.QueueLoad(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Runtime.registered.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene build index " + sceneBuildIndex);
                return null;
            }
            return Runtime.QueueLoad(sceneBuildIndex, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>Unloads a loaded scene next frame; like Unity, refuses an invalid scene or the last loaded one (null).</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || !Runtime.loaded.Contains(scene.m_Data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (Runtime.loaded.Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + "(build index: " + scene.buildIndex + "), is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
                return null;
            }
            return Runtime.QueueUnload(scene.m_Data);
        }

    }
}
