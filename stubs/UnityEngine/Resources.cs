// Stand-in for UnityEngine.Resources: the assets that the host registered under a path (prefabs
// with their scripts, as the editor holds them), the text files under Resources/ beside the
// assembly as TextAssets, and for any other path a blank placeholder (missing art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			asset = type == typeof(Object) || type == typeof(GameObject) ? new GameObject(Path.GetFileName(path)) : (Object)Activator.CreateInstance(type);
			asset.name = Path.GetFileName(path);
			Host.RegisterAsset(path, asset);
			return asset;
		}
	}
}
