// Stand-in for the Unity engine: Resources, the assets loaded by path from the Resources folder
// beside the build output (AppContext.BaseDirectory/Resources).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A TextAsset from the text file Resources/path.ext (any extension); a GameObject from the
        /// prefab file Resources/path.prefab.json (a template, in no scene: Instantiate copies it);
        /// any other asset type (Sprite, Material, ...) is a blank placeholder named after the path's
        /// last part. Null when the file is missing. The same path gives the same asset until unloaded.
        /// </summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        internal static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((type, path), out Object asset) && asset) return asset;
            if (type == typeof(TextAsset)) asset = LoadText(path);
            else if (type == typeof(GameObject)) asset = PrefabReader.Read(Path.Combine(Folder, path + ".prefab.json"));
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
            }
            if (asset != null) loaded[(type, path)] = asset;
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            string directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(directory)) return null;
            string[] files = Directory.GetFiles(directory, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == name) return new TextAsset(name, File.ReadAllText(file));
            }
            return null;
        }

        /// <summary>Forgets the asset: the next Load of its path reads it again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            List<(Type, string)> keys = new List<(Type, string)>();
            foreach (KeyValuePair<(Type, string), Object> pair in loaded)
            {
                if (ReferenceEquals(pair.Value, assetToUnload)) keys.Add(pair.Key);
            }
            foreach ((Type, string) key in keys) loaded.Remove(key);
        }

        // Destroys every loaded asset (EngineLoop.Reset).
        internal static void Reset()
        {
            foreach (Object asset in loaded.Values)
            {
                if (asset is GameObject prefab) EngineLoop.MarkDestroyed(prefab);
                else asset.destroyed = true;
            }
            loaded.Clear();
        }
    }
}
