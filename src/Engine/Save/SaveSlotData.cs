/*
 * One save slot: a StoryData for each story known to GameEngine, plus a back-reference to its
 * ProgressContainer so that outdated marks travel upward.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class SaveSlotData : ISerializable
	{
		private ProgressContainer container;
		private List<StoryData> stories = new List<StoryData>();

		/// <summary>
		/// Stories are created in GameEngine.Stories order, so a story index matches that order.
		/// Loaded slots keep the order they were saved in.
		/// </summary>
		public SaveSlotData(ProgressContainer container)
		{
			this.container = container;
			foreach(Story story in Singleton<GameEngine>.Instance.Stories) {
				stories.Add(new StoryData(this, story));
			}
		}

		protected SaveSlotData(SerializationInfo info, StreamingContext context)
		{
			container = info.UnsafeGetValue<ProgressContainer>("container");
			stories = info.UnsafeGetValue<List<StoryData>>("stories");
		}

		public StoryData this[int storyIndex] { get { return stories[storyIndex]; } }
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("container", container);
			info.SetValue("stories", stories);
		}
		/// <summary>
		/// Marks the whole owning container as outdated.
		/// </summary>
		public void MarkAsOutdated()
		{
			container.MarkAsOutdated();
		}
	}
}
