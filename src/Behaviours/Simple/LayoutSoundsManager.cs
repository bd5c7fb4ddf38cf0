/*
 * Keeps a single LayoutSound per sound name, created the first time that name is played, and
 * reuses it for later play and stop calls. It listens to the game engine's LoadingLayout event.
 * When the layout is changing, every sound is destroyed and the map is emptied. When the same
 * layout is reloading, every sound is only detached, so it survives as a root object.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Engine.Core; // GameEngine

namespace Priravia.Behaviours.Simple
{
    public class LayoutSoundsManager : SingletonBehaviour<LayoutSoundsManager>
    {
        // Layout Sounds repository
        private readonly Dictionary<string, LayoutSound> layoutSounds = new Dictionary<string, LayoutSound>();

        #region Mono

        protected sealed override void Do1_Awake()
        {
            // Subscribes in Awake and unsubscribes on application quit.
            Priravia.Engine.Tools.Singleton<GameEngine>.Instance.LoadingLayout += OnLoadingLayout;
        }

        protected void OnApplicationQuit()
        {
            Priravia.Engine.Tools.Singleton<GameEngine>.Instance.LoadingLayout -= OnLoadingLayout;
        }

        #endregion

        private void OnLoadingLayout(bool changingLayout)
        {
            if (changingLayout)
            {
                // delete all layout sounds
                foreach (LayoutSound ls in layoutSounds.Values)
                    ls.Destroy();
                // Cleared after destroying, so the next play of any name creates a fresh
                // LayoutSound.
                layoutSounds.Clear();
            }
            else
            {
                // detach all layout sounds
                foreach (LayoutSound ls in layoutSounds.Values)
                    ls.Detach();
            }
        }

        #region Public Interface

        public void SetLayoutSoundPlaying(string sound, bool playing, Transform parent = null)
        {
            if (playing)
                PlayLayoutSound(sound, parent);
            else
                StopLayoutSound(sound, parent);
        }

        public void PlayLayoutSound(string sound, Transform parent = null)
        {
            LayoutSound ls = null;
            if (!layoutSounds.ContainsKey(sound))
            {
                // For a sound named X the object is called "LayoutSound (X)".
                GameObject go = new GameObject(string.Format("LayoutSound ({0})", sound));
                ls = go.AddComponent<LayoutSound>();
                ls.Sound = sound;
                layoutSounds[sound] = ls;
            }
            else
            {
                ls = layoutSounds[sound];
            }
            // With no parent, AttachTo detaches the sound, leaving it as a scene root that
            // survives loads.
            ls.AttachTo(parent);
            ls.Playing = true;
        }

        public void StopLayoutSound(string sound, Transform parent = null)
        {
            // Stopping a name that was never played does nothing and creates no object.
            if (layoutSounds.ContainsKey(sound))
            {
                LayoutSound ls = layoutSounds[sound];
                ls.AttachTo(parent);
                ls.Playing = false;
            }
        }

        #endregion

    } // LayoutSoundsManager

} // Priravia.Behaviours.Simple
