/*
 * Extensions that let any MonoBehaviour defer an action by one frame and send Fabric audio events
 * through EventManager.Instance. The local helpers go through SendLocalFabricEvent, which posts
 * the event name with an EventAction to a target object, the behaviour's own object by default.
 * The Global variants use SendGlobalFabricEvent, which posts with no target object. The SetSound
 * helpers choose one of two actions from a bool.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Engine.Core;
using Fabric;

namespace Priravia.Engine.Tools
{
    public static class MonoBehaviourExtension
    {
        private static IEnumerator<object> ExecuteActionNextFrame(GameEngineAction action)
        {
            // Yielding null makes Unity resume the iterator on the next frame. The action then
            // runs once.
            yield return null;
            action();
        }

        // Executes an action the next frame.
        public static Coroutine ExecuteNextFrame(this MonoBehaviour behaviour, GameEngineAction action)
        {
            // Runs as a coroutine of this behaviour. Destroying the behaviour or deactivating its
            // GameObject stops the coroutine, so the action may never run. The returned Coroutine
            // can be passed to StopCoroutine to cancel it.
            return behaviour.StartCoroutine(ExecuteActionNextFrame(action));
        }


        // Sound

        public static void PlaySound(this MonoBehaviour behaviour, string sound, GameObject gameObject = null)
        {
            behaviour.SendLocalFabricEvent(sound, EventAction.PlaySound, gameObject);
        }

        public static void PauseSound(this MonoBehaviour behaviour, string sound, GameObject gameObject = null)
        {
            behaviour.SendLocalFabricEvent(sound, EventAction.PauseSound, gameObject);
        }

        public static void UnpauseSound(this MonoBehaviour behaviour, string sound, GameObject gameObject = null)
        {
            behaviour.SendLocalFabricEvent(sound, EventAction.UnpauseSound, gameObject);
        }

        public static void StopSound(this MonoBehaviour behaviour, string sound, GameObject gameObject = null)
        {
            behaviour.SendLocalFabricEvent(sound, EventAction.StopSound, gameObject);
        }

        /// <summary>
        /// Still takes a sound name, which is posted as the event name along with StopAllSounds.
        /// </summary>
        public static void StopAllSounds(this MonoBehaviour behaviour, string sound, GameObject gameObject = null)
        {
            behaviour.SendLocalFabricEvent(sound, EventAction.StopAllSounds, gameObject);
        }

        public static void SetSoundPlaying(this MonoBehaviour behaviour, string sound, bool playing, GameObject gameObject = null)
        {
            // false maps to StopSound, not to pausing.
            behaviour.SendLocalFabricEvent(sound, playing ? EventAction.PlaySound : EventAction.StopSound, gameObject);
        }

        public static void SetSoundPaused(this MonoBehaviour behaviour, string sound, bool paused, GameObject gameObject = null)
        {
            // false maps to UnpauseSound.
            behaviour.SendLocalFabricEvent(sound, paused ? EventAction.PauseSound : EventAction.UnpauseSound, gameObject);
        }

        public static void PlaySoundGlobal(this MonoBehaviour behaviour, string sound)
        {
            behaviour.SendGlobalFabricEvent(sound, EventAction.PlaySound);
        }

        public static void PauseSoundGlobal(this MonoBehaviour behaviour, string sound)
        {
            behaviour.SendGlobalFabricEvent(sound, EventAction.PauseSound);
        }

        public static void UnpauseSoundGlobal(this MonoBehaviour behaviour, string sound)
        {
            behaviour.SendGlobalFabricEvent(sound, EventAction.UnpauseSound);
        }

        public static void StopSoundGlobal(this MonoBehaviour behaviour, string sound)
        {
            behaviour.SendGlobalFabricEvent(sound, EventAction.StopSound);
        }

        public static void StopAllSoundsGlobal(this MonoBehaviour behaviour, string sound)
        {
            behaviour.SendGlobalFabricEvent(sound, EventAction.StopAllSounds);
        }

        public static void SetSoundPlayingGlobal(this MonoBehaviour behaviour, string sound, bool playing)
        {
            behaviour.SendGlobalFabricEvent(sound, playing ? EventAction.PlaySound : EventAction.StopSound);
        }

        public static void SetSoundPausedGlobal(this MonoBehaviour behaviour, string sound, bool paused)
        {
            behaviour.SendGlobalFabricEvent(sound, paused ? EventAction.PauseSound : EventAction.UnpauseSound);
        }


        private static void SendLocalFabricEvent(this MonoBehaviour behaviour, string sound, EventAction action, GameObject gameObject)
        {
            // A null gameObject falls back to the behaviour's own object.
            EventManager.Instance.PostEvent(sound, action, gameObject ?? behaviour.gameObject);
        }

        private static void SendGlobalFabricEvent(this MonoBehaviour behaviour, string sound, EventAction action)
        {
            // This overload passes no GameObject, unlike the local one.
            EventManager.Instance.PostEvent(sound, action);
        }
    }
}
