/*
 * In Awake, deactivates its GameObject when Check() equals invertCondition, so by default a false
 * check hides it.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public abstract class CheckConditionToEnable : MonoBehaviour
	{
		[SerializeField] private bool invertCondition;

		protected void Awake() {
			if (Check() == invertCondition)
			{
				gameObject.SetActive(false);
			}
		}

		protected abstract bool Check();
	}
}
