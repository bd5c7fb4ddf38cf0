/*
 * Holds only inspector data: a mesh name, a source sprite, two action flags and a result mesh. It
 * has no logic of its own.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	public class MeshGenerator : MonoBehaviour {
		[Header("Options")]
		public string meshName;
		public Sprite sprite;
		[Header("Actions")]
		public bool generateFromSprite;
		public bool generatePolygonCollider2D;
		[Header("Result")]
		public Mesh mesh;
	}

}
