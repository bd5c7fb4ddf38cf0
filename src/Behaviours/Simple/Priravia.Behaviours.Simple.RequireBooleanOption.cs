/*
 * Keeps its GameObject active while the option's value differs from invert. It applies the state
 * once in Awake and then again on every ValueChanged event, and unsubscribes when destroyed.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Engine.Core;
	using Priravia.Engine.Save;

	public abstract class RequireBooleanOption : MonoBehaviour {
		[SerializeField, Tooltip("Require option to be false.")]
		private bool invert;

		protected abstract BooleanOption Option { get; }

		protected void Awake() {
			this.UpdateAccordingToOption();
			// The subscription survives deactivation, so an object hidden here can be shown again
			// when the option changes.
			this.Option.ValueChanged += this.UpdateAccordingToOption;
		}

		protected void OnDestroy() {
			// Removing the handler prevents the option from calling into a destroyed object.
			this.Option.ValueChanged -= this.UpdateAccordingToOption;
		}

		protected void UpdateAccordingToOption() {
			this.gameObject.SetActive(this.Option.Value != this.invert);
		}

	}

}
