// Stand-in for the Unity engine: SceneManager. Loading a scene makes an empty scene of that name
// active, destroys the objects that DontDestroyOnLoad did not keep, and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Where DontDestroyOnLoad moves objects; never unloaded.
        internal static readonly SceneData dontDestroyOnLoad = new SceneData("DontDestroyOnLoad", -1);

        // Scene names in the order they were first loaded: a name's index is its build index.
        private static readonly List<string> sceneNames = new List<string>();

        // Loads asked for and not done yet; they complete at the start of the next frame.
        private static readonly List<string> pendingLoads = new List<string>();

        private static SceneData active;

        static SceneManager()
        {
            Reset(EngineLoop.DefaultFirstScene);
        }

        /// <summary>Raised after a scene is loaded (and for the first scene, on the first frame).</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(active);

        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadSceneAsync(string sceneName) => pendingLoads.Add(sceneName);

        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= sceneNames.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
                return;
            }
            LoadSceneAsync(sceneNames[sceneBuildIndex]);
        }

        internal static void CompletePendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                string name = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(name);
            }
        }

        private static void Load(string name)
        {
            foreach (GameObject gameObject in EngineLoop.Objects.ToArray())
            {
                if (gameObject.transform.parent == null && gameObject.scene != dontDestroyOnLoad)
                {
                    EngineLoop.DestroyNow(gameObject);
                }
            }
            EngineLoop.Prune();
            active = CreateScene(name);
            RaiseSceneLoaded();
        }

        internal static void RaiseSceneLoaded()
        {
            if (sceneLoaded == null) return;
            foreach (Delegate handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)handler)(new Scene(active), LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static SceneData ActiveScene => active;

        internal static void Reset(string firstScene)
        {
            pendingLoads.Clear();
            sceneNames.Clear();
            sceneLoaded = null;
            active = CreateScene(firstScene);
        }

        private static SceneData CreateScene(string name)
        {
            int index = sceneNames.IndexOf(name);
            if (index < 0)
            {
                index = sceneNames.Count;
                sceneNames.Add(name);
            }
            return new SceneData(name, index);
        }
    }
}
