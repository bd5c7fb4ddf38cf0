/*
 * Keyed camera target in which Instance moves to a newly awakened target only when its index is
 * lower than the current one's.
 */
using Priravia.Behaviours.Simple;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class CameraTarget : MapedSingletonBehaviour<int, CameraTarget>
	{
		[SerializeField]
		private int index;

		public int Index
		{
			get { return index; }
		}

		public sealed override bool IsValidNewInstance()
		{
			return Instance == null || index < Instance.index;
		}

		public override int GetKey()
		{
			return index;
		}
	}
}
