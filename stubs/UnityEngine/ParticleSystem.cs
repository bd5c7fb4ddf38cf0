// Stand-in for the Unity engine: ParticleSystem, which knows whether it plays and keeps its module values (no particle is made).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Time runs while playing (Update, called by the frame loop). A system that does not loop stops
    /// emitting after its duration; its last particles live startLifetime more seconds, and it stays
    /// alive (IsAlive) until then, as after Stop. Play, Stop and Pause act on the child
    /// systems too unless told otherwise.
    /// </summary>
    public class ParticleSystem : Component
    {
        #region Modules
        /// <summary>A value that may vary over time; only its constant is kept here.</summary>
        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        /// <summary>A colour that may vary; only its constant colour is kept here.</summary>
        public struct MinMaxGradient
        {
            public Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }

        /// <summary>The system's main settings, kept by the system: a module read from it changes it.</summary>
        public class MainModule
        {
            /// <summary>Length in seconds of one emission cycle.</summary>
            public float duration { get; set; } = 5f;

            public bool loop { get; set; } = true;

            public MinMaxCurve startLifetime { get; set; } = 5f;

            public MinMaxCurve startDelay { get; set; }

            public MinMaxGradient startColor { get; set; } = Color.white;
        }

        /// <summary>The system's emission settings, kept by the system: a module read from it changes it.</summary>
        public class EmissionModule
        {
            public bool enabled { get; set; } = true;

            public MinMaxCurve rateOverTime { get; set; } = 10f;
        }
        #endregion

        private bool playing;
        private bool paused;
        // Seconds the last emitted particles still live after emission ended.
        private float remainingLife;

        public MainModule main { get; } = new MainModule();

        public EmissionModule emission { get; } = new EmissionModule();

        /// <summary>Playback position in seconds within the current cycle.</summary>
        public float time { get; set; }

        public bool isPlaying => playing && !paused;

        public bool isPaused => paused;

        #region Control
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.playing && !system.paused) system.time = 0f;
                system.playing = true;
                system.paused = false;
            }
        }

        /// <summary>Stops emitting; the particles already out live on for startLifetime.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.playing || system.paused) system.remainingLife = system.main.startLifetime.constant;
                system.playing = false;
                system.paused = false;
                system.time = 0f;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.paused = true;
            }
        }

        /// <summary>Whether the system (and its children) still plays or has particles out.</summary>
        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.playing || system.paused || system.remainingLife > 0f) return true;
            }
            return false;
        }

        /// <summary>This system, then the ones on its active descendants.</summary>
        private List<ParticleSystem> Systems(bool withChildren)
        {
            List<ParticleSystem> systems = new List<ParticleSystem> { this };
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (!ReferenceEquals(child, this)) systems.Add(child);
                }
            }
            return systems;
        }
        #endregion

        #region Frame
        // Called by the frame loop when the object first becomes active: the system starts
        // playing from the start (a copy does not carry the original's playback).
        private void Awake()
        {
            playing = true;
            paused = false;
            remainingLife = 0f;
            time = 0f;
        }

        // Called by the frame loop once per frame.
        private void Update()
        {
            float deltaTime = Time.deltaTime;
            if (paused) return;
            if (playing)
            {
                time += deltaTime;
                if (time >= main.duration)
                {
                    if (main.loop)
                    {
                        time = main.duration > 0f ? time % main.duration : 0f;
                    }
                    else
                    {
                        // The cycle ended: the system stops once its last particles have died.
                        playing = false;
                        time = 0f;
                        remainingLife = main.startLifetime.constant;
                    }
                }
            }
            else if (remainingLife > 0f)
            {
                remainingLife -= deltaTime;
            }
        }
        #endregion
    }
}
