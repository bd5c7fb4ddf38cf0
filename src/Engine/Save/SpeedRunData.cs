/*
 * Best speedrun times for four run categories, serialized under fixed keys with -1 meaning no time
 * has been set.
 */
using System;
using System.Runtime.Serialization;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class SpeedRunData : ISerializable
	{
		/// <summary>
		/// A key missing on load also gives -1, so a negative time means no run has been recorded.
		/// </summary>
		public const float DEFAULT_FLOAT_VALUE = -1f;

		public float finalBoss = DEFAULT_FLOAT_VALUE;
		public float allLevels = DEFAULT_FLOAT_VALUE;
		public float allCollectables = DEFAULT_FLOAT_VALUE;
		public float allTimeAttacks = DEFAULT_FLOAT_VALUE;

		public SpeedRunData()
		{
		}
		protected SpeedRunData(SerializationInfo info, StreamingContext context)
		{
			finalBoss = info.TryGetValueOrDefault("finalBoss", DEFAULT_FLOAT_VALUE);
			allLevels = info.TryGetValueOrDefault("allLevels", DEFAULT_FLOAT_VALUE);
			allCollectables = info.TryGetValueOrDefault("allCollectables", DEFAULT_FLOAT_VALUE);
			allTimeAttacks = info.TryGetValueOrDefault("allTimeAttacks", DEFAULT_FLOAT_VALUE);
		}

		/// <summary>
		/// These keys must match the ones read in the constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("finalBoss", finalBoss);
			info.SetValue("allLevels", allLevels);
			info.SetValue("allCollectables", allCollectables);
			info.SetValue("allTimeAttacks", allTimeAttacks);
		}
	}
}
