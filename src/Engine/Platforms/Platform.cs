/*
 * Base for the platform singleton: Init creates a persistent GameObject carrying the chosen
 * subclass, unless one already exists. It supplies the save directory, creating it on demand, and
 * achievement hooks that by default report nothing unlocked and do nothing on trigger.
 */
using Priravia.Behaviours.Simple;
using System.IO;
using UnityEngine;

namespace Priravia.Engine.Platforms
{
	public abstract class Platform : SingletonBehaviour<Platform>
	{
		public static void Init<T>() where T : Platform
		{
			if (Destroyed)
			{
				GameObject go = new GameObject();
				go.AddComponent<T>();
				go.name = typeof(T).Name;
				DontDestroyOnLoad(go);
			}
			else
				Debug.LogWarning("Platform was already initialized.");
		}

		public virtual string SaveDirectoryPath()
		{
			return Application.persistentDataPath;
		}

		public void CheckSaveDirectory()
		{
			if (!Directory.Exists(SaveDirectoryPath()))
				Directory.CreateDirectory(SaveDirectoryPath());
		}

		public virtual bool IsAchievementAlreadyUnlocked(Achievement achievement)
		{
			return false;
		}

		public virtual void TriggerAchievement(Achievement achievement) { }
	}
}
