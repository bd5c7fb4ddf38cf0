using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// Pattern made of the attack elements found among its children. Activate starts every element
	/// at once (each keeps its own appearAfter), and the pattern ends when the last one has faded
	/// out.
	/// </summary>
	public class AttackPattern : AbstractPattern
	{
		private IAttackPatternElement[] elements = null;

		private int elementsFadedOut = 0;

		protected sealed override void Do2_Awake()
		{
			elements = GetComponentsInChildren<IAttackPatternElement>();

			foreach (IAttackPatternElement element in elements)
			{
				element.PatternElementFadeOutComplete += OnElementFadeOutComplete;
			}
		}

		protected sealed override void Do1_Activate()
		{
			StartCoroutine(ActivateElements());
		}
		private IEnumerator<object> ActivateElements()
		{
			elementsFadedOut = 0;

			// Elements set themselves transparent in their Start, so a pattern activated in the
			// same frame waits for that before showing them.
			yield return new WaitUntil(AllElementsInitialized);

			foreach (IAttackPatternElement element in elements)
			{
				element.Activate();
			}
		}

		private bool AllElementsInitialized()
		{
			foreach (IAttackPatternElement element in elements)
			{
				if (!element.Initialized)
				{
					return false;
				}
			}
			return true;
		}

		private void OnElementFadeOutComplete()
		{
			elementsFadedOut++;
			if (elementsFadedOut == elements.Length)
			{
				TriggerEndOfPattern();
			}
		}
	}
}
