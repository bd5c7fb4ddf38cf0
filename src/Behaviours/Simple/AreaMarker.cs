/*
 * Registers a scene object under its serialized key string, so MapedBehaviour.Get can find it and
 * callers can read its 2D position or test containment.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class AreaMarker : MapedBehaviour<string, AreaMarker>
	{
		[SerializeField] private string key;

		public Vector2 Position
		{
			get { return (Vector2)transform.position; }
		}

		public bool Contains(MonoBehaviour behaviour)
		{
			return transform.ContainsObject(behaviour);
		}

		public override string GetKey()
		{
			return key;
		}
	}
}
