/*
 * Progress save under the file name "GameProgress", picked by ProgressData.Init when the game is
 * not a demo.
 */
namespace Priravia.Engine.Save
{
	public class GameProgressData : AbstractProgressData<GameProgressData>
	{
		public GameProgressData() : base("GameProgress")
		{
		}
	}
}
