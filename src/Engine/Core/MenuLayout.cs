/*
 * A menu screen layout whose LayoutName is the name passed at construction; it also declares
 * protected music and ambiance paths.
 */
namespace Priravia.Engine.Core
{
	public class MenuLayout : Layout
	{
		protected const string MAIN_MENU_MUSIC = "Music/Menu/Main";
		protected const string LEVEL_SELECTION_AMBIANCE = "Ambiance/Menu/LevelSelection";
		protected const string CREDITS_MUSIC = "Music/Menu/Credits";

		private string name;

		public MenuLayout( string name )
		{
			this.name = name;
		}

		public sealed override string LayoutName
		{
			get
			{
				return name;
			}
		}
	}
}
