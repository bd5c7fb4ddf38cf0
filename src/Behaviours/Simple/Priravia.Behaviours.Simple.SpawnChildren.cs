/*
 * Base for spawners that instantiate copies of prefab as children, either in Awake when
 * autoSpawnAtInit is set or on each Spawn call. A subclass supplies a normalised position per
 * child, which is scaled by SpawnZoneSize and applied as a local position. After that, any
 * horizontal or vertical variation on the child is reset and the InitPrefabInstance hook runs.
 * OnValidate clamps the serialized values through the property setters, and Awake calls it so
 * runtime values are clamped too.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Engine.Tools;
	using Priravia.Behaviours.Variation;
	
	public abstract class SpawnChildren : MonoBehaviour {
		[SerializeField]
		protected GameObject prefab;
		[SerializeField]
		protected bool autoSpawnAtInit = true;
		[SerializeField]
		protected int count = 5;
		[SerializeField]
		protected int countRandom;
		[SerializeField]
		protected Vector2 spawnZoneSize = Vector2.one;

		public int Count {
			get {
				return this.count;
			}
			set {
				this.count = Mathf.Max(0, value);
			}
		}

		public int CountRandom {
			get {
				return this.countRandom;
			}
			set {
				this.countRandom = Mathf.Max(0, value);
			}
		}

		public Vector2 SpawnZoneSize {
			get {
				return this.spawnZoneSize;
			}
			set {
				this.spawnZoneSize = new Vector2(Mathf.Abs(value.x), Mathf.Abs(value.y));
			}
		}

		private void OnValidate() {
			// Self-assignment pushes each value through its setter. For example, a count of -3
			// becomes 0 and a zone of (-2, 1) becomes (2, 1).
			this.Count = this.Count;
			this.CountRandom = this.CountRandom;
			this.SpawnZoneSize = this.SpawnZoneSize;
		}

		protected void Awake() {
			this.OnValidate();
			if (this.autoSpawnAtInit) {
				this.Spawn();
			}
		}

		public void Spawn() {
			// The integer Random.Range excludes its maximum, so the + 1 makes CountRandom
			// reachable. With count 5 and countRandom 2, each call spawns 5 to 7 children.
			int childCount = this.Count + Random.Range(0, this.CountRandom + 1);
			for (int i = 0; i < childCount; i++) {
				Transform child = Instantiate(this.prefab).transform;
				child.SetParent(this.transform);
				// Parenting happens first, so the position is local to the spawner. A normalised
				// (0.5, -1) with a zone of (4, 2) lands at (2, -2).
				child.SetLocalPosition2D(Vector2.Scale(this.GetPositionForChild(i, childCount), this.SpawnZoneSize));
				// The child's components woke at the prefab's own position, so any horizontal or
				// vertical variation is reset here, after the move, with resetCycle and
				// keepPosition both false.
				HorizontalVariation hvar = child.GetComponent<HorizontalVariation>();
				if (hvar != null) {
					hvar.ResetVariation(false, false);
				}
				VerticalVariation vvar = child.GetComponent<VerticalVariation>();
				if (vvar != null) {
					vvar.ResetVariation(false, false);
				}
				this.InitPrefabInstance(child);
			}
		}

		protected abstract Vector2 GetPositionForChild(int childIndex, int childCount);

		protected virtual void InitPrefabInstance(Transform instance) {}
	}

}
