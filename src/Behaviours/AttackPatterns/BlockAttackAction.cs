/*
 * Moves a block attack to a target position over moveTime, mirrored by the element's InvertFactor,
 * and plays a move sound until the position fade ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.AttackPatterns
{
	[Serializable]
	public class BlockAttackAction : AttackPatternAction<BlockAttack, BlockAttackAction>
	{
		[SerializeField] private Vector2 moveTo = default(Vector2);
		[SerializeField] private float moveTime = 1f;

		public override IEnumerable<object> Execute(BlockAttack element)
		{
			element.PlaySound("Sfx/Boss4b/BlockMove");

			PositionFade positionFade = element.PositionFade;
			// The target is mirrored like the start position; for example, moveTo (4, 1) becomes
			// (-4, 1) when inverted.
			positionFade.MaxValue = Vector2.Scale(moveTo, element.InvertFactor);
			positionFade.FadeIn(moveTime);

			yield return new WaitWhile(positionFade.IsFading);

			element.StopSound("Sfx/Boss4b/BlockMove");
		}
	}
}
