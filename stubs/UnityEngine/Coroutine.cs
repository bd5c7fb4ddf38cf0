// Stand-in for the Unity engine: Coroutine and the yield instructions the scripts wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A routine started by MonoBehaviour.StartCoroutine; yielding it waits for its end.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;

        // The routine and the nested routines it is running (innermost on top).
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();

        // What the routine waits on, and when it was yielded.
        internal object wait;
        internal int waitFrame;
        internal int waitFixedStep;
        internal int endOfFrame;

        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }
    }

    /// <summary>Resumes a coroutine at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Resumes a coroutine after the next FixedUpdate.</summary>
    public sealed class WaitForFixedUpdate
    {
    }

    /// <summary>Resumes a coroutine on the first frame, from the next one, where predicate is true.</summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>Resumes a coroutine on the first frame, from the next one, where predicate is false.</summary>
    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
