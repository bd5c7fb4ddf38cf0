// Stand-in for Steamworks.NET: the object that starts the Steam API and runs its callbacks.
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Made on first use of Initialized, kept across scenes. Starts the Steam API, and delivers
    /// its queued callbacks every frame.
    /// </summary>
    public class SteamManager : MonoBehaviour
    {
        private static SteamManager instance;

        private bool initialized;

        public static bool Initialized
        {
            get
            {
                if (instance == null)
                {
                    GameObject gameObject = new GameObject("SteamManager");
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<SteamManager>();
                    instance.initialized = SteamAPI.Init();
                }
                return instance.initialized;
            }
        }

        protected void Update()
        {
            if (initialized)
            {
                SteamAPI.RunCallbacks();
            }
        }

        protected void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                SteamAPI.Shutdown();
            }
        }
    }
}
