/*
 * Marks scene points keyed by a serialized index. SafeGet returns a marker's position, or logs an
 * error and returns the main camera's position when that index is absent.
 */
using Priravia.Behaviours.Simple;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class BouPosition : MapedBehaviour<int, BouPosition>
	{
		[SerializeField] private int index;

		public static Vector2 SafeGet(int index)
		{
			BouPosition bouPosition;

			if (instances.TryGetValue(index, out bouPosition))
			{
				return bouPosition.Position;
			}
			else
			{
				Debug.LogError("There is no BouPosition with index '" + index + "' in the scene.");
				return MainCamera.Instance.GetPosition();
			}
		}

		public Vector2 Position { get { return transform.position; } }
		public override int GetKey()
		{
			return index;
		}
	}
}
