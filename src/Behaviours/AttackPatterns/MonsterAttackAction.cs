/*
 * Base for actions run on a monster attack; it ties the element, action and monster types together
 * without adding members.
 */
using System;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;

namespace Priravia.Behaviours.AttackPatterns
{
	[Serializable]
	public abstract class MonsterAttackAction<T, A, M> : AttackPatternAction<T, A> where T : MonsterAttack<T, A, M> where A : MonsterAttackAction<T, A, M> where M : MonsterEnemy
	{
	}
}
