using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds a scene's objects as the editor's scene holds them, from a list of paths:
// "A/B#Tag:Comp1,Comp2-" makes B under A with a tag and components, inactive when it ends in '-'.
public static class SceneBuilder
{
	static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
	static readonly Type[] types = typeof(LogoAct).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes()).ToArray();

	public static void Load(string level, params string[] specs) => Load(level, specs, null);

	public static void Load(string level, string[] specs, Action inspector)
	{
		Host.Load(level, () =>
		{
			foreach (string spec in specs) Build(null, spec);
			inspector?.Invoke();
		});
	}

	public static GameObject Prefab(string path, params string[] specs)
	{
		roots.Remove(specs[0].Split('#', ':')[0]);
		GameObject root = Build(null, specs[0]);
		roots.Remove(root.name); // an asset is no scene root: the next spec or prefab of that name is a new object
		Host.RegisterAsset(path, root);
		foreach (string spec in specs.Skip(1)) Build(root.transform, spec);
		return root;
	}

	static GameObject Build(Transform under, string spec)
	{
		bool inactive = spec.EndsWith("-");
		string[] parts = spec.TrimEnd('-').Split(':');
		string[] names = parts[0].Split('/');
		GameObject go = null;
		foreach (string segment in names)
		{
			string[] nameTag = segment.Split('#');
			Transform found = under == null ? Root(nameTag[0]) : under.Find(nameTag[0]);
			go = found != null ? found.gameObject : new GameObject(nameTag[0]);
			if (found == null && under != null) go.transform.parent = under;
			else if (found == null) roots[go.name] = go;
			if (nameTag.Length > 1) go.tag = nameTag[1];
			under = go.transform;
		}
		if (inactive) go.SetActive(false);
		if (parts.Length > 1)
			foreach (string type in parts[1].Split(','))
				go.AddComponent(types.First(t => t.Name == type && typeof(Component).IsAssignableFrom(t)));
		return go;
	}

	static Transform Root(string name)
	{
		return roots.TryGetValue(name, out GameObject go) && go != null && go.transform.parent == null ? go.transform : null;
	}

	public static GameObject Get(string path)
	{
		string[] names = path.Split('/');
		Transform t = Root(names[0]);
		return names.Length == 1 ? t?.gameObject : t?.Find(string.Join("/", names.Skip(1)))?.gameObject;
	}

	public static T Get<T>(string path) => Get(path).GetComponent<T>();
}

// Every test starts from an empty scene, empty PlayerPrefs and time 0.
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
	}
}
