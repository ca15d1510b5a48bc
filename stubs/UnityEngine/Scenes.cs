// Stand-in for UnityEngine.SceneManagement (the engine is not on this machine): scenes are made by
// name at the end of the frame; each holds a root "MainScript" with SceneMain (CharacterIntro: its
// script and a PlayableDirector); sceneLoaded / sceneUnloaded.
using System.Linq;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool IsValid() { return data != null && data.loaded; }

        /// <summary>The root objects (objects made by a lookup only once used).</summary>
        public GameObject[] GetRootGameObjects()
        {
            if (data == null) return new GameObject[0];
            return data.roots.Where(r => !r.destroyed && (!r.lookupMade || r.used)).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static void ClearHandlers() { sceneLoaded = null; sceneUnloaded = null; }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode)
        {
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                    try { h(s, mode); } catch (System.Exception e) { Debug.LogException(e); }
        }

        internal static void RaiseUnloaded(Scene s)
        {
            if (sceneUnloaded != null)
                foreach (UnityAction<Scene> h in sceneUnloaded.GetInvocationList())
                    try { h(s); } catch (System.Exception e) { Debug.LogException(e); }
        }

        public static int sceneCount { get { return World.scenes.Count(s => s.loaded); } }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(World.scenes.FirstOrDefault(s => s.loaded && s.name == name));
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { World.QueueLoad(sceneName, mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var s = World.scenes.FirstOrDefault(x => x.loaded && x.name == sceneName);
            if (s == null)
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            return World.QueueUnload(s);
        }
    }
}
