/*
 * Runs a toggleable laser whose beam length is found by a raycast on each physics step. While it
 * is activated, the ray is cast from the emitter along its rotation offset by -90 degrees, against
 * platforms only. The beam is placed and stretched to reach the hit, and the particles sit at the
 * hit point. OnTriggered flips the activated flag, and the flag's setter shows or hides the parts
 * and starts or stops the sounds. Pausing pauses all four laser sounds rather than stopping them.
 */
using Fabric;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace Priravia.Behaviours.Main
{
    public class Laser : MainBehaviourModule
    {
        private const float RAYCAST_START = 0.1f;
        private const float LASER_ANGLE = -90f;

        private Transform baseChild;
        private Transform rayChild;
        private Transform particlesChild;
        private ParticleSystem particles;

        /// <summary>
        /// Keeps values saved under the old field name startsActive when scenes load.
        /// </summary>
        [FormerlySerializedAs("startsActive")]
        [Tooltip("If true the laser is active by default, if false it must be activated later by another script.")]
        [SerializeField]
        private bool activated = true;

        public bool Activated
        {
            get { return activated; }
            private set
            {
                // UpdateLaser runs only on a real change, so setting the same value plays no
                // sounds.
                if (activated != value)
                {
                    activated = value;
                    UpdateLaser();
                }
            }
        }

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            baseChild = this.GetChildWithTag("AnimatedSprite");
            rayChild = this.GetChildWithTag("Enemy Laser");
            particlesChild = this.GetChildWithTag("ParticlesChild");
            particles = particlesChild.GetComponent<ParticleSystem>();

            // Applies the serialized starting state, hiding the parts and turning emission off
            // when the laser starts deactivated.
            UpdateLaser();
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (Activated)
            {
                // When nothing is hit, the beam keeps its previous length and position.
                var ray = PriraviaUtils.DegreeToVector2(transform.eulerAngles.z + LASER_ANGLE);

                // The origin is pushed 0.1 units along the ray, while the distances below still
                // use the emitter position. The cast has no length limit and hits only the
                // Platforms mask.
                var raycast = Physics2D.Raycast((Vector2) transform.position + ray * RAYCAST_START, ray,
                    float.PositiveInfinity, LayerMasks.Platforms);

                // Sprite and particles are repositioned on every hit, since the emitter may move
                // even when the hit point stays the same.
                if (raycast.collider != null)
                {
                    Vector2 lastHit = raycast.point;

                    float magnitude;

                    // Half the distance from the emitter to the hit: with a hit 4 units away,
                    // magnitude is 2, the ray child is placed 2 units out along the ray and its Y
                    // scale is set to 2.
                    magnitude = Vector2.Distance(transform.position, lastHit)/2;
                    
                    particlesChild.SetGlobalPosition2D(lastHit);
                    rayChild.SetGlobalPosition2D(transform.position + (Vector3) (ray * magnitude));

                    rayChild.SetLocalScaleY(magnitude);
                }

            }
        }

        protected override void Do1_OnRunningUpdate()
        {
            if (Running)
            {
                // Paused sounds resume where they left off instead of restarting.
                EventManager.Instance.PostEvent("Sfx/Laser/Start", EventAction.UnpauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/End", EventAction.UnpauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/On", EventAction.UnpauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/Particles", EventAction.UnpauseSound,
                    particlesChild.gameObject);
            }
            else
            {
                EventManager.Instance.PostEvent("Sfx/Laser/Start", EventAction.PauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/End", EventAction.PauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/On", EventAction.PauseSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/Particles", EventAction.PauseSound,
                    particlesChild.gameObject);
            }
        }

        public override void OnTriggered()
        {
            Activated = !Activated;
        }

        /// <summary>
        /// Shows or hides the base and ray objects and the particle emission together. It then
        /// either starts the start, on and particle sounds, or plays the end sound and stops the on
        /// and particle sounds.
        /// </summary>
        private void UpdateLaser()
        {
            baseChild.gameObject.SetActive(activated);
            rayChild.gameObject.SetActive(activated);
            particles.SetEmissionEnabled(activated);

            if (activated)
            {
                EventManager.Instance.PostEvent("Sfx/Laser/Start",
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/On",
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/Particles",
                    particlesChild.gameObject);
            }
            else
            {
                EventManager.Instance.PostEvent("Sfx/Laser/End",
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/On", EventAction.StopSound,
                    rayChild.gameObject);
                EventManager.Instance.PostEvent("Sfx/Laser/Particles", EventAction.StopSound,
                    particlesChild.gameObject);
            }
        }
    }
}
