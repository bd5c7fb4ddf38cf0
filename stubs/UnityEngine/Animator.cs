// Stand-in for the Unity engine: Animator, which keeps its parameters and current state and drives the StateMachineBehaviours attached to it (no animation is played).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// States are plain names. Behaviours are attached with AddBehaviour, to one state or to all
    /// of them; triggers lead to states through AddTransition, or to the known state of the same
    /// name. State changes (Play, triggers, entryState) take effect at the Animator's next Update,
    /// which the frame loop calls: the old state's behaviours get OnStateExit, the new state's
    /// OnStateEnter.
    /// </summary>
    public class Animator : Behaviour
    {
        private sealed class Attached
        {
            public StateMachineBehaviour behaviour;
            public string state;
        }

        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private List<string> triggers = new List<string>();
        private List<Attached> behaviours = new List<Attached>();
        private Dictionary<string, string> transitions = new Dictionary<string, string>();
        private HashSet<string> knownStates = new HashSet<string>();

        private string currentState;
        private string pendingState;

        /// <summary>State entered by the first Update when no other state was played.</summary>
        public string entryState;

        /// <summary>Playback speed of the states; 0 pauses them.</summary>
        public float speed { get; set; } = 1f;

        #region Behaviours and states
        /// <summary>
        /// Attaches a behaviour to the state stateName, or to every state when stateName is null.
        /// </summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null)
        {
            behaviour.animator = this;
            behaviours.Add(new Attached { behaviour = behaviour, state = stateName });
            if (stateName != null) knownStates.Add(stateName);
        }

        /// <summary>Setting trigger leads to the state stateName.</summary>
        public void AddTransition(string trigger, string stateName)
        {
            transitions[trigger] = stateName;
            knownStates.Add(stateName);
        }

        /// <summary>Leaves the current state for stateName at the next Update.</summary>
        public void Play(string stateName)
        {
            pendingState = stateName;
            knownStates.Add(stateName);
        }

        /// <summary>The first attached behaviour of type T, or null.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            OwnBehaviours();
            foreach (Attached attached in behaviours)
            {
                if (attached.behaviour is T found) return found;
            }
            return null;
        }

        /// <summary>Every attached behaviour of type T, in the order they were attached.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            OwnBehaviours();
            List<T> found = new List<T>();
            foreach (Attached attached in behaviours)
            {
                if (attached.behaviour is T behaviour) found.Add(behaviour);
            }
            return found.ToArray();
        }

        #endregion

        #region Parameters
        /// <summary>Sets a trigger; it stays set until a transition uses it or it is reset.</summary>
        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>The bool parameter, or whether the trigger of that name is set.</summary>
        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) ? value : triggers.Contains(name);
        }
        #endregion

        #region Frame
        /// <summary>
        /// A copy of an Animator (Object.Instantiate) starts with the behaviours of the original:
        /// it takes copies of them for itself, without their listeners.
        /// </summary>
        private void OwnBehaviours()
        {
            foreach (Attached attached in behaviours)
            {
                if (ReferenceEquals(attached.behaviour.animator, this)) continue;
                StateMachineBehaviour copy = (StateMachineBehaviour)Cloner.CloneObject(attached.behaviour);
                copy.name = attached.behaviour.name;
                copy.animator = this;
                for (Type type = copy.GetType(); type != typeof(StateMachineBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(copy, null);
                    }
                }
                attached.behaviour = copy;
            }
        }

        // Called by the frame loop when the object first becomes active: the Animator starts with
        // no state and no parameter set (a copy does not carry the original's).
        private void Awake()
        {
            OwnBehaviours();
            bools.Clear();
            triggers.Clear();
            currentState = null;
            pendingState = null;
        }

        // Called by the frame loop once per frame.
        private void Update()
        {
            OwnBehaviours();
            if (pendingState == null && currentState == null && entryState != null)
            {
                pendingState = entryState;
            }
            if (pendingState == null)
            {
                // The first set trigger that leads somewhere is used.
                foreach (string trigger in triggers)
                {
                    string target = transitions.TryGetValue(trigger, out string mapped) ? mapped
                        : knownStates.Contains(trigger) ? trigger
                        : null;
                    if (target != null)
                    {
                        triggers.Remove(trigger);
                        pendingState = target;
                        break;
                    }
                }
            }
            if (pendingState != null)
            {
                string next = pendingState;
                pendingState = null;
                if (currentState != null)
                {
                    foreach (StateMachineBehaviour behaviour in BehavioursOf(currentState))
                    {
                        behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
                    }
                }
                currentState = next;
                foreach (StateMachineBehaviour behaviour in BehavioursOf(currentState))
                {
                    behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        private List<StateMachineBehaviour> BehavioursOf(string state)
        {
            List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();
            foreach (Attached attached in behaviours)
            {
                if (attached.state == null || attached.state == state) list.Add(attached.behaviour);
            }
            return list;
        }
        #endregion
    }
}
