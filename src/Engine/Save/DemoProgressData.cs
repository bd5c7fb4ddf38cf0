/*
 * Progress save under the file name "DemoProgress", picked by ProgressData.Init when the engine
 * reports a demo.
 */
namespace Priravia.Engine.Save
{
	public class DemoProgressData : AbstractProgressData<DemoProgressData>
	{
		public DemoProgressData() : base("DemoProgress")
		{
		}
	}
}
