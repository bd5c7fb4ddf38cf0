/*
 * Ties the listed variations to this interference's activity: on activation each one is reset and
 * restarted, and on deactivation each one is stopped with its value set to 0.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	public class CameraVariationInterference : VariationInterference {
		protected sealed override void OnActiveUpdate() {
			if (Active) {
				foreach (var param in Parameters) {
					param.var.ResetVariationAndActivate(false, true);
				}
			} else {
				foreach (var param in Parameters) {
					param.var.StopVariationAndSetValue(0);
				}
			}
		}
	}
}
