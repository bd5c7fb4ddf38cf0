// Stand-in for Steamworks.NET: the object that runs the Steam API's callbacks.
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Made on first use of Initialized (again after the engine's Reset destroyed it), kept across
    /// scenes. Always initialized, as for a signed-in user; delivers the queued callbacks every frame.
    /// </summary>
    public class SteamManager : MonoBehaviour
    {
        private static SteamManager instance;

        public static bool Initialized
        {
            get
            {
                if (instance == null)
                {
                    GameObject gameObject = new GameObject("SteamManager");
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<SteamManager>();
                }
                return true;
            }
        }

        protected void Update()
        {
            SteamAPI.RunCallbacks();
        }
    }
}
