/*
 * Keeps one game data container per singleton type in a binary ".dat" file under the platform's
 * save directory. The constructor builds the path, ensures the directory exists and tries Load. If
 * that fails, it starts from a fresh container marked outdated, and any outdated container is
 * written straight back through Save. Reset swaps in a new container and saves it, and every load
 * goes through a binder that limits which types can be rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Priravia.Engine.Tools;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Platforms;

namespace Priravia.Engine.Save
{
	public abstract class Saveable<T, C> : SimpleManualSingleton<T>
		where T : Saveable<T, C>, new()
		where C : SaveDataContainer, new()
	{
		private readonly string filePath;

		protected Saveable(string fileName)
		{
			filePath = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath() + "/" + fileName + ".dat";
			SingletonBehaviour<Platform>.Instance.CheckSaveDirectory();

			// Load sets Container only on success, so the fallback must run before Outdated is
			// read below.
			if(!Load()) {
				Container = new C();
				Container.MarkAsOutdated();
			}

			// This also rewrites a loaded container whose Outdated flag is set.
			if(Container.Outdated) {
				Save();
			}
		}

		protected C Container { get; private set; }

		private bool Load()
		{
			bool success = false;
			try {
				// A missing file throws FileNotFoundException, which is only logged as a warning
				// and makes no backup.
				using(FileStream stream = File.Open(filePath, FileMode.Open)) {
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Binder = new SaveBinder();
					Container = (C)formatter.Deserialize(stream);
					UnityEngine.Debug.Log("Successfully loaded file '" + filePath + "'.");
					success = true;
				}
			}
			catch(FileNotFoundException e) { UnityEngine.Debug.LogWarning(e.Message); }
			catch(Exception e) {
				UnityEngine.Debug.LogException(e);
				// An unreadable file is copied to ".dat.bak", overwriting any older backup, before
				// the constructor's Save replaces it.
				try { File.Copy(filePath, filePath + ".bak", true); }
				catch(Exception copyException) { UnityEngine.Debug.LogException(copyException); }
			}
			return success;
		}

		public bool Save()
		{
			bool success = false;
			try {
				// FileMode.Create truncates an existing file, and a failure is logged and reported
				// as false.
				using(FileStream stream = File.Open(filePath, FileMode.Create)) {
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Serialize(stream, Container);
					UnityEngine.Debug.Log("Successfully saved file '" + filePath + "'.");
					success = true;
				}
			}
			catch(Exception e) { UnityEngine.Debug.LogException(e); }
			return success;
		}

		public void Reset()
		{
			Container = new C();
			Save();
		}

		/// <summary>
		/// Binds only the types a save holds: the game's own, primitives and strings, and the
		/// generic collections, arrays and comparers made of them. Any other type stops the load.
		/// </summary>
		private sealed class SaveBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if(type == null || !IsSaveType(type)) {
					throw new SerializationException("Type '" + typeName + "' is not allowed in a save file.");
				}
				return type;
			}

			private static bool IsSaveType(Type type)
			{
				// Arrays are judged by their element type recursively, so int[][] passes.
				if(type.IsArray) return IsSaveType(type.GetElementType());
				if(type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(C).Assembly) return true;
				// Dictionary<string, int> passes, but List<object> fails because object is neither
				// primitive, string nor from the container's assembly.
				return type.IsGenericType && type.Namespace == "System.Collections.Generic"
					&& Array.TrueForAll(type.GetGenericArguments(), IsSaveType);
			}
		}
	}
}
