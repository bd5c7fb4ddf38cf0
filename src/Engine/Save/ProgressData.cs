/*
 * Picks at startup which progress save backs Instance: the demo save or the full-game save, chosen
 * by GameEngine.IsDemo. Instance stays null until Init runs.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	public class ProgressData
	{
		public static IProgressData Instance { get; private set; }

		public static void Init()
		{
			if(Singleton<GameEngine>.Instance.IsDemo) {
				SimpleManualSingleton<DemoProgressData>.Init();
				Instance = SimpleManualSingleton<DemoProgressData>.Instance;
			}
			else {
				SimpleManualSingleton<GameProgressData>.Init();
				Instance = SimpleManualSingleton<GameProgressData>.Instance;
			}
		}
	}
}
