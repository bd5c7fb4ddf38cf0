/*
 * Holds one named sound on an object that survives scene loads. Playing starts or stops the sound
 * only when the state changes. AttachTo and Detach move the object under a parent or back to the
 * scene root. GetKey returns the sound name so that it can be stored by name.
 */
using UnityEngine;
using Priravia.Engine.Tools; // IDictionaryValue, MonoBehaviourExtension

namespace Priravia.Behaviours.Simple
{
    public class LayoutSound : MonoBehaviour, IDictionaryValue<string>
    {
        private string sound = null;
        private bool playing = false;


        public string Sound
        {
            get { return sound; }
            set
            {
                // Write-once: any later assignment, even with the same name, logs an error and
                // keeps the first.
                if (sound == null)
                    sound = value;
                else
                    Debug.LogError("Can't change sound name of a LayoutSound.");
            }
        }

        public bool Playing
        {
            get { return playing; }
            set
            {
                if (sound != null)
                {
                    // Only a real change reaches SetSoundPlaying, so setting true twice does not
                    // restart the sound.
                    if (playing != value)
                    {
                        playing = value;
                        this.SetSoundPlaying(sound, playing);
                    }
                }
                else
                    Debug.LogError("Can't play/stop a LayoudSound with no name.");
            }
        }


        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        #region IDictionaryValue

        public string GetKey()
        {
            return Sound;
        }

        #endregion

        public void AttachTo(Transform parent)
        {
            // A null parent means detach, so callers can pass an optional parent straight through.
            if (parent == null)
                Detach();
            else if (transform.parent != parent)
            {
                transform.SetParent(parent, false);
                // SetParent with false keeps the local values, and resetting the local position
                // puts the sound exactly on the parent's origin.
                transform.localPosition = Vector3.zero;
            }
        }

        public void Detach()
        {
            if (transform.parent != null)
            {
                transform.SetParent(null, true);
                // DontDestroyOnLoad applies only to root objects, so it is reapplied once the
                // object is back at the root.
                DontDestroyOnLoad(gameObject);
            }
        }

        public void Destroy()
        {
            // Calls the static Object.Destroy overload on the whole object, not this parameterless
            // method.
            Destroy(gameObject);
        }

    } // LayoutSound
        
} // Priravia.Behaviours.Simple
