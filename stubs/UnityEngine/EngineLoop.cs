// Stand-in for the Unity engine: the frame loop (the one entry point the host and the tests drive),
// with the objects' lifecycle messages, coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // The name of the active scene at start, unless Reset names another.
        internal const string DefaultFirstScene = "Main";

        private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The live objects of the scenes, in creation order (prefab templates are not in it).
        internal static readonly List<GameObject> Objects = new List<GameObject>();

        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        private static bool firstSceneAnnounced;
        private static double fixedTimeToRun;
        private static int fixedSteps;
        private static bool beforeEndOfFrame;
        private static bool quitRequested;
        private static bool focused = true;

        /// <summary>Raised each frame before Update (the input stand-ins read their state here).
        /// Reset keeps its subscribers.</summary>
        public static event Action BeforeUpdate;

        // Raised by Reset, for the other stand-ins to clear their own static state.
        internal static event Action Resetting;

        /// <summary>True once Application.Quit has ended the loop (until Reset).</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// One frame of deltaTime seconds: Time advances; on the first frame sceneLoaded is raised for
        /// the first scene; scene loads asked for complete; Start is called on the newly active
        /// behaviours; FixedUpdate (Time.deltaTime is then Time.fixedDeltaTime) and the 2D contacts
        /// as many times as fixed steps fit in the time stepped; BeforeUpdate; Update; coroutines;
        /// the end of the frame (WaitForEndOfFrame); the pending Destroys; OnApplicationQuit if
        /// Application.Quit was called. Does nothing once the application has quit.
        /// </summary>
        public static void Step(float deltaTime)
        {
            if (HasQuit) return;
            beforeEndOfFrame = true;
            Time.frameCount++;
            Time.time += deltaTime;
            Time.deltaTime = deltaTime;

            if (!firstSceneAnnounced)
            {
                firstSceneAnnounced = true;
                SceneManager.RaiseSceneLoaded();
            }
            SceneManager.CompletePendingLoads();
            CallStart();

            fixedTimeToRun += deltaTime;
            while (fixedTimeToRun >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeToRun -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.StepContacts();
                fixedSteps++;
                StepCoroutines(Phase.Fixed);
                Time.deltaTime = deltaTime;
                CallStart();
            }

            BeforeUpdate?.Invoke();
            CallStart();
            Broadcast("Update");
            StepCoroutines(Phase.Update);
            beforeEndOfFrame = false;
            StepCoroutines(Phase.EndOfFrame);
            DestroyPending();
            Input.NextFrame();

            if (quitRequested) Quit();
        }

        /// <summary>Steps frames of step seconds until seconds have been run, the application
        /// quits, or stop (checked before each frame) returns true.</summary>
        public static void Run(float seconds, float step, Func<bool> stop = null)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6 && !HasQuit; elapsed += step)
            {
                if (stop != null && stop()) return;
                Step(step);
            }
        }

        /// <summary>
        /// Back to the start, for tests: every object is destroyed without messages, loaded assets
        /// are forgotten, a new empty scene named firstScene is active, Time, the coroutines, the
        /// sceneLoaded subscribers and the quit state are cleared, and the other stand-ins clear
        /// their static state.
        /// </summary>
        public static void Reset(string firstScene = DefaultFirstScene)
        {
            foreach (GameObject gameObject in Objects) MarkDestroyed(gameObject);
            Objects.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            Resources.Reset();
            SceneManager.Reset(firstScene);
            Time.Reset();
            Application.runInBackground = false;
            firstSceneAnnounced = false;
            fixedTimeToRun = 0;
            fixedSteps = 0;
            beforeEndOfFrame = false;
            quitRequested = false;
            focused = true;
            HasQuit = false;
            Resetting?.Invoke();
        }

        /// <summary>The window gains (true) or loses (false) the focus: on a change, OnApplicationFocus
        /// is sent to the active objects, as the engine does. The focus is back after Reset.</summary>
        public static void SetFocus(bool focus)
        {
            if (focus == focused) return;
            focused = focus;
            Broadcast("OnApplicationFocus", false, focus);
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
            // Outside a frame, the application quits at once.
            if (!beforeEndOfFrame) Quit();
        }

        private static void Quit()
        {
            if (HasQuit) return;
            Broadcast("OnApplicationQuit", false);
            HasQuit = true;
        }

        internal static void Register(GameObject gameObject)
        {
            gameObject.scene = SceneManager.ActiveScene;
            Objects.Add(gameObject);
        }

        #region Messages

        // The method that receives a message on a type: declared in the type or a base, any access.
        private static MethodInfo FindMessage(Type type, string name, int parameterCount)
        {
            if (messages.TryGetValue((type, name, parameterCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Methods))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            messages[(type, name, parameterCount)] = found;
            return found;
        }

        // Calls the message on the component if its type has it; an exception is logged.
        private static void Call(Component component, string name, params object[] arguments)
        {
            MethodInfo method = FindMessage(component.GetType(), name, arguments.Length);
            if (method == null) return;
            try
            {
                method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Sends a message to every enabled component of the active objects (that has had Start,
        // for the update messages).
        private static void Broadcast(string name, bool startedOnly = true, params object[] arguments)
        {
            foreach (GameObject gameObject in Objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component.destroyed || !component.awoken || (startedOnly && !component.started)) continue;
                    if (component is Behaviour behaviour && !behaviour.enabled) continue;
                    if (!gameObject.activeInHierarchy) break;
                    Call(component, name, arguments);
                }
            }
        }

        /// <summary>
        /// Sends a message (OnTriggerEnter2D, OnCollisionEnter2D, ...) with its argument to every
        /// awoken component of gameObject whose type has it, enabled or not (for Physics2D).
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string name, object argument)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!component.destroyed && component.awoken) Call(component, name, argument);
            }
        }

        private static void CallStart()
        {
            foreach (GameObject gameObject in Objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component.destroyed || !component.awoken || component.started) continue;
                    if (component is Behaviour behaviour && !behaviour.enabled) continue;
                    if (!gameObject.activeInHierarchy) break;
                    component.started = true;
                    Call(component, "Start");
                }
            }
        }

        /// <summary>
        /// Brings the components of gameObject and its descendants in line with their active and
        /// enabled state: Awake (once) and OnEnable when they become active, OnDisable when not;
        /// the coroutines of inactive objects stop.
        /// </summary>
        internal static void Refresh(GameObject gameObject)
        {
            if (gameObject.isTemplate || gameObject.destroyed) return;
            foreach (Component component in gameObject.components.ToArray()) RefreshComponent(component);
            foreach (Transform child in gameObject.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshComponent(Component component)
        {
            GameObject gameObject = component.gameObject;
            if (component.destroyed || gameObject.isTemplate) return;
            if (gameObject.activeInHierarchy && !component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            if (component is Behaviour behaviour && !component.destroyed)
            {
                bool shouldBeEnabled = behaviour.enabled && gameObject.activeInHierarchy;
                if (shouldBeEnabled && !behaviour.enableCalled)
                {
                    behaviour.enableCalled = true;
                    Call(component, "OnEnable");
                }
                else if (!shouldBeEnabled && behaviour.enableCalled)
                {
                    behaviour.enableCalled = false;
                    Call(component, "OnDisable");
                }
            }
            if (!gameObject.activeInHierarchy && component is MonoBehaviour monoBehaviour) StopCoroutines(monoBehaviour);
        }

        // After SetParent: activation messages, then OnTransformParentChanged below transform.
        internal static void ParentChanged(Transform transform)
        {
            Refresh(transform.gameObject);
            SendParentChanged(transform);
        }

        private static void SendParentChanged(Transform transform)
        {
            foreach (Component component in transform.gameObject.components.ToArray())
            {
                if (!component.destroyed && component.awoken) Call(component, "OnTransformParentChanged");
            }
            foreach (Transform child in transform.children.ToArray()) SendParentChanged(child);
        }

        #endregion

        #region Destruction

        internal static void QueueDestroy(Object obj)
        {
            if (obj is GameObject gameObject && gameObject.isTemplate) return;
            if (obj is Component component && component.gameObject.isTemplate) return;
            if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        private static void DestroyPending()
        {
            for (int round = 0; pendingDestroys.Count > 0 && round < 100; round++)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            Prune();
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy on the components (and those of the
        /// descendants, for a GameObject), then the object is taken out of the hierarchy.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(gameObject, tree);
                foreach (GameObject member in tree)
                {
                    foreach (Component component in member.components.ToArray()) Disable(component);
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component component in member.components.ToArray())
                    {
                        if (component.awoken && !component.destroyed) Call(component, "OnDestroy");
                    }
                }
                gameObject.transform.Detach();
                MarkDestroyed(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is Transform) return;
                Disable(component);
                if (component.awoken) Call(component, "OnDestroy");
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                if (component is MonoBehaviour monoBehaviour) StopCoroutines(monoBehaviour);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Disable(Component component)
        {
            if (component is Behaviour behaviour && behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Call(component, "OnDisable");
            }
        }

        private static void CollectTree(GameObject gameObject, List<GameObject> tree)
        {
            tree.Add(gameObject);
            foreach (Transform child in gameObject.transform.children) CollectTree(child.gameObject, tree);
        }

        // Marks an object, its components and its descendants destroyed, with no message.
        internal static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour monoBehaviour) StopCoroutines(monoBehaviour);
            }
            foreach (Transform child in gameObject.transform.children) MarkDestroyed(child.gameObject);
        }

        // Takes the destroyed objects out of the object list.
        internal static void Prune() => Objects.RemoveAll(gameObject => gameObject.destroyed);

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == (object)owner) coroutine.done = true;
            }
        }

        // Runs the coroutine up to its next wait (nested routines run as part of it).
        private static void Advance(Coroutine coroutine)
        {
            while (true)
            {
                IEnumerator routine = coroutine.routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    return;
                }
                if (!moved)
                {
                    coroutine.routines.Pop();
                    if (coroutine.routines.Count == 0)
                    {
                        coroutine.done = true;
                        return;
                    }
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    coroutine.routines.Push(nested);
                    continue;
                }
                coroutine.wait = routine.Current;
                coroutine.waitFrame = Time.frameCount;
                coroutine.waitFixedStep = fixedSteps;
                coroutine.endOfFrame = beforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                return;
            }
        }

        private enum Phase { Fixed, Update, EndOfFrame }

        // Resumes the coroutines whose wait is over at this point of the frame.
        private static void StepCoroutines(Phase phase)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (!coroutine.owner)
                {
                    coroutine.done = true;
                    continue;
                }
                bool ready;
                try
                {
                    ready = IsReady(coroutine, phase);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    continue;
                }
                if (ready) Advance(coroutine);
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        private static bool IsReady(Coroutine coroutine, Phase phase)
        {
            switch (coroutine.wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && fixedSteps > coroutine.waitFixedStep;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && Time.frameCount >= coroutine.endOfFrame;
            }
            if (phase != Phase.Update || Time.frameCount <= coroutine.waitFrame) return false;
            switch (coroutine.wait)
            {
                case WaitUntil waitUntil:
                    return waitUntil.predicate();
                case WaitWhile waitWhile:
                    return !waitWhile.predicate();
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        #endregion
    }
}
