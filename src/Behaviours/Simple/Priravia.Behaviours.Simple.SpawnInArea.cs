/*
 * Places each child at a random point, either inside the unit circle or, with circularZone off, in
 * the square from -1 to 1 on both axes. The result is later scaled by the spawn zone; the index
 * and count are ignored.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	public class SpawnInArea : SpawnChildren {
		[SerializeField]
		private bool circularZone = true;

		protected override sealed Vector2 GetPositionForChild(int childIndex, int childCount) {
			return this.circularZone ? Random.insideUnitCircle : new Vector2(Random.Range(-1F, 1F), Random.Range(-1F, 1F));
		}
	}

}
