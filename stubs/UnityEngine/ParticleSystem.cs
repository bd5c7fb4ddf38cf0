// Stand-in for the Unity engine: ParticleSystem, which knows whether it plays and keeps its module values (no particle is made).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Time runs while playing (Update, called by the frame loop). A system that does not loop stops
    /// emitting after its duration; its last particles live startLifetime more seconds, and it stays
    /// alive (IsAlive) until then, as after Stop. Play, Stop, Pause and Clear act on the child
    /// systems too unless told otherwise.
    /// </summary>
    public class ParticleSystem : Component
    {
        #region Modules
        /// <summary>A value that may vary over time; only its constant is kept here.</summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A colour that may vary; only its constant colour is kept here.</summary>
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>A handle on the system: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>Length in seconds of one emission cycle.</summary>
            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            /// <summary>Whether the system starts playing when its object becomes active.</summary>
            public bool playOnAwake
            {
                get { return system.playOnAwake; }
                set { system.playOnAwake = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return system.startDelay; }
                set { system.startDelay = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        /// <summary>A handle on the system: setting through a copy changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }
        #endregion

        private float duration = 5f;
        private bool loop = true;
        private bool playOnAwake = true;
        private MinMaxCurve startLifetime = 5f;
        private MinMaxCurve startDelay = 0f;
        private MinMaxGradient startColor = Color.white;
        private bool emissionEnabled = true;
        private MinMaxCurve rateOverTime = 10f;

        private bool playing;
        private bool paused;
        // Seconds the last emitted particles still live after emission ended.
        private float remainingLife;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Playback position in seconds within the current cycle.</summary>
        public float time { get; set; }

        public bool isPlaying => playing && !paused;

        public bool isPaused => paused;

        public bool isStopped => !playing && !paused;

        /// <summary>Whether new particles come out: playing, emission enabled, within the duration or looping.</summary>
        public bool isEmitting => isPlaying && emissionEnabled && (loop || time < duration);

        #region Control
        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.playing && !system.paused) system.time = 0f;
                system.playing = true;
                system.paused = false;
            }
        }

        /// <summary>Stops emitting; the particles already out live on for startLifetime.</summary>
        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.playing || system.paused) system.remainingLife = system.startLifetime.constant;
                system.playing = false;
                system.paused = false;
                system.time = 0f;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.paused = true;
            }
        }

        /// <summary>Removes the particles out, without stopping the system.</summary>
        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.remainingLife = 0f;
            }
        }

        /// <summary>Whether the system (and its children) still plays or has particles out.</summary>
        public bool IsAlive()
        {
            return IsAlive(true);
        }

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
        // stopped (a copy does not carry the original's playback), then plays if playOnAwake.
        private void Awake()
        {
            playing = false;
            paused = false;
            remainingLife = 0f;
            time = 0f;
            if (playOnAwake) Play(false);
        }

        // Called by the frame loop once per frame.
        private void Update()
        {
            float deltaTime = Time.deltaTime;
            if (paused) return;
            if (playing)
            {
                time += deltaTime;
                if (time >= duration)
                {
                    if (loop)
                    {
                        time = duration > 0f ? time % duration : 0f;
                    }
                    else
                    {
                        // The cycle ended: the system stops once its last particles have died.
                        playing = false;
                        time = 0f;
                        remainingLife = startLifetime.constant;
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
