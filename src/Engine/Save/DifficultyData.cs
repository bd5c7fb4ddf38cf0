/*
 * Records one difficulty of one level: completion flags and best scores. Each field is written
 * field by field under a fixed string key, so a save that lacks a key still loads.
 */
using System;
using System.Runtime.Serialization;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class DifficultyData : ISerializable
	{
		/// <summary>
		/// A value of -1 marks a best score that was never set. Loading a save without that key
		/// gives the same -1.
		/// </summary>
		public const int DEFAULT_INT_VALUE = -1;
		public const float DEFAULT_FLOAT_VALUE = -1f;

		public bool unlocked;
		public bool complete;
		public bool timeAttackComplete;
		public bool chalengeComplete;
		public bool collectablePickedUp;
		public float bestTime = DEFAULT_FLOAT_VALUE;
		public int bestChalenge = DEFAULT_INT_VALUE;
		public int bestJumps = DEFAULT_INT_VALUE;

		public DifficultyData()
		{
		}
		/// <summary>
		/// Deserialization constructor. Each key is read through a fallback helper, and the
		/// best-value fields fall back to their -1 sentinels.
		/// </summary>
		protected DifficultyData(SerializationInfo info, StreamingContext context)
		{
			unlocked = info.TryGetValueOrNew<bool>("unlocked");
			complete = info.TryGetValueOrNew<bool>("complete");
			timeAttackComplete = info.TryGetValueOrNew<bool>("timeAttackComplete");
			chalengeComplete = info.TryGetValueOrNew<bool>("chalengeComplete");
			collectablePickedUp = info.TryGetValueOrNew<bool>("collectablePickedUp");
			bestTime = info.TryGetValueOrDefault("bestTime", DEFAULT_FLOAT_VALUE);
			bestChalenge = info.TryGetValueOrDefault("bestChalenge", DEFAULT_INT_VALUE);
			bestJumps = info.TryGetValueOrDefault("bestJumps", DEFAULT_INT_VALUE);
		}

		/// <summary>
		/// Depends only on time-attack completion, not on the challenge or collectable flags.
		/// </summary>
		public bool Perfect
		{
			get { return timeAttackComplete; }
		}

		/// <summary>
		/// These keys must match the ones read in the constructor. If a key is renamed, older saves
		/// load the fallback value for that field.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("unlocked", unlocked);
			info.SetValue("complete", complete);
			info.SetValue("timeAttackComplete", timeAttackComplete);
			info.SetValue("chalengeComplete", chalengeComplete);
			info.SetValue("collectablePickedUp", collectablePickedUp);
			info.SetValue("bestTime", bestTime);
			info.SetValue("bestChalenge", bestChalenge);
			info.SetValue("bestJumps", bestJumps);
		}
	}
}
