// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs routine at once up to its first yield, then the frame loop resumes it: null (or any
        /// other value) the next frame, WaitUntil/WaitWhile from the next frame once their condition
        /// allows, WaitForEndOfFrame at the end of the frame, WaitForFixedUpdate after the next
        /// FixedUpdate, a nested IEnumerator at once as part of this routine, a Coroutine once it has
        /// finished. It stops when this behaviour is destroyed or its object becomes inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
    }
}
