/*
 * Sets its GameObject active once, in Awake, when Option differs from invert; later changes to
 * Option are not followed.
 */
namespace Priravia.Behaviours.Simple {
    using UnityEngine;

    public abstract class RequireBoolean : MonoBehaviour {
        [SerializeField, Tooltip("Require option to be false.")]
        private bool invert;

        protected abstract bool Option { get; }

        protected void Awake() {
            this.gameObject.SetActive(Option != this.invert);
        }
    }
}
