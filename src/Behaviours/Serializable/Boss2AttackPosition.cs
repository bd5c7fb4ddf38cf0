/*
 * Serializable description of one attack position, keyed by its index for dictionary use. It holds
 * three sets of angles (charge, attack and final) and an attack type. The angle sets are returned
 * as float arrays built through ToArray.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Serializable
{
	[System.Serializable]
	public class Boss2AttackPosition : IDictionaryValue<int>
	{
		[SerializeField]
		private int index;

		[SerializeField]
		[Tooltip( "X is for the parent part of the leg, Y for the middle part, Z for the end part." )]
		private Vector3 chargeAngles;

		[SerializeField]
		[Tooltip( "X is for the parent part of the leg, Y for the middle part, Z for the end part." )]
		private Vector3 attackAngles;

		[SerializeField]
		[Tooltip( "X is for the parent part of the leg, Y for the middle part, Z for the end part." )]
		private Vector3 finalAngles;

		[SerializeField]
		private Boss2AttackType type;

		/// <summary>
		/// Indices, besides this position's own, for which ConflictsWith returns true.
		/// </summary>
		[SerializeField]
		private List<int> conflictsWith = new List<int>();

		public int Index
		{
			get
			{
				return this.index;
			}
		}

		public Boss2AttackType Type
		{
			get
			{
				return this.type;
			}
		}

		public bool ConflictsWith( int otherIndex )
		{
			// A position always conflicts with its own index, even when the list is empty.
			return this.index == otherIndex || this.conflictsWith.Contains( otherIndex );
		}

		public float[] ChargeAngles()
		{
			return this.chargeAngles.ToArray();
		}

		public float[] AttackAngles()
		{
			return this.attackAngles.ToArray();
		}

		public float[] FinalAngles()
		{
			return this.finalAngles.ToArray();
		}

		#region IDictionaryValue implementation

		public int GetKey()
		{
			return this.index;
		}

		#endregion

		public override string ToString()
		{
			return this.index.ToString();
		}
	}
}
