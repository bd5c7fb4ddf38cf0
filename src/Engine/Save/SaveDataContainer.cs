/*
 * Base for serializable save containers. Outdated starts false, and nothing here clears it once
 * MarkAsOutdated sets it.
 */
using System;
using System.Runtime.Serialization;

namespace Priravia.Engine.Save
{
	[Serializable]
	public abstract class SaveDataContainer : ISerializable
	{
		protected SaveDataContainer() { }
		public bool Outdated { get; private set; }

		public abstract void GetObjectData(SerializationInfo info, StreamingContext context);
		public void MarkAsOutdated() { Outdated = true; }
	}
}
