/*
 * Spreads the children evenly on the unit circle, which the spawn zone size may stretch into an
 * ellipse.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	public class SpawnOnCircle : SpawnChildren {
		protected override sealed Vector2 GetPositionForChild(int childIndex, int childCount) {
			// Sine gives x and cosine gives y, so the children go clockwise from the top. With 4
			// children they sit at (0,1), (1,0), (0,-1) and (-1,0).
			var angle = Mathf.PI * 2 * childIndex / childCount;
			return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
		}
	}

}
