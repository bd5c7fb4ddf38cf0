/*
 * On first read, Instance creates a GameObject named after T that carries a T, and later reads
 * reuse it. Once that object is destroyed, Unity's null check makes the next read create a new
 * one.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class TmpSingleton<T> : MonoBehaviour where T : TmpSingleton<T> {

		private static T instance;
		private static object lockObject = new object();

		public static T Instance
		{
			get
			{
				lock (lockObject)
				{
					if (instance == null)
					{
						GameObject go = new GameObject();
						instance = go.AddComponent<T>();
						go.name = typeof(T).Name;
					}

					return instance;
				}
			}
		}
	}
}
