/*
 * Option choosing one of four screen corners, indexed 0 to 3; TopLeft is constructed first and so
 * is the default.
 */
using Priravia.Behaviours.Simple;
using UnityEngine;

namespace Priravia.Engine.Options
{
	public class LevelMenu : Option<LevelMenu>
	{
		public static readonly LevelMenu TopLeft = new LevelMenu(0, "TopLeft");
		public static readonly LevelMenu TopRight = new LevelMenu(1, "TopRight");
		public static readonly LevelMenu BottomLeft = new LevelMenu(2, "BottomLeft");
		public static readonly LevelMenu BottomRight = new LevelMenu(3, "BottomRight");

		private LevelMenu(int index, string name) : base(index, name) { }
	}
}
