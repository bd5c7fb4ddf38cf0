/*
 * Tints each spawned child through the SpriteRenderer on its root, so the prefab needs one there.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	public class SpawnInAreaWithColor : SpawnInArea {
		public Color color = Color.white;

		protected override sealed void InitPrefabInstance(Transform instance) {
			instance.GetComponent<SpriteRenderer>().color = this.color;
		}
	}

}
