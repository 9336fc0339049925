// Stand-in for the Unity player loop: the scene, the scripts' messages in Unity's order,
// coroutines by name, Destroy at the end of a frame, Instantiate and scene unloading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingLevel;
		internal static List<Component> loading;
		internal static int frame;
		static float fixedLeft;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static List<GameObject> Walk(GameObject go)
		{
			var list = new List<GameObject>();
			Walk(go, list, false);
			return list;
		}

		static void Walk(GameObject go, List<GameObject> list, bool activeOnly)
		{
			if (go.destroyed || activeOnly && !go.activeSelf) return;
			list.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				Walk(child.gameObject, list, activeOnly);
		}

		// The scene's lists are made again only after a change to the hierarchy, the active
		// states or the scripts (each such change counts up `changes`); callers never alter them.
		internal static int changes;
		static int listed = -1;
		static List<GameObject> all, active;
		static List<MonoBehaviour> running;
		static readonly Dictionary<string, List<MonoBehaviour>> receivers = new Dictionary<string, List<MonoBehaviour>>();

		static void List()
		{
			if (listed == changes) return;
			all = new List<GameObject>();
			active = new List<GameObject>();
			running = new List<MonoBehaviour>();
			receivers.Clear();
			foreach (GameObject root in roots)
				if (!root.asset)
				{
					Walk(root, all, false);
					Walk(root, active, true);
				}
			foreach (GameObject go in active)
				foreach (Component c in go.components)
					if (c is MonoBehaviour m && m.enabled && m.awake && !m.destroyed) running.Add(m);
			listed = changes;
		}

		internal static List<GameObject> SceneObjects(bool activeOnly = false)
		{
			List();
			return activeOnly ? active : all;
		}

		internal static List<MonoBehaviour> Running()
		{
			List();
			return running;
		}

		static bool Runs(MonoBehaviour m)
		{
			return m.enabled && !m.destroyed && m.gameObject.activeInHierarchy;
		}

		// The running scripts that have the message `name`.
		static List<MonoBehaviour> Receivers(string name)
		{
			List();
			if (!receivers.TryGetValue(name, out List<MonoBehaviour> list))
				receivers[name] = list = running.FindAll(m => Method(m.GetType(), name) != null);
			return list;
		}

		static void Call(List<MonoBehaviour> scripts, string name)
		{
			foreach (MonoBehaviour m in scripts)
				if (m.started && Runs(m)) Send(m, name);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) { found = m; break; }
			methods[(type, name)] = found;
			return found;
		}

		internal static object Send(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator routine && c is MonoBehaviour mb) Run(mb, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour m)) return;
			if (loading != null)
			{
				if (!loading.Contains(c)) loading.Add(c);
				return;
			}
			if (!m.awake)
			{
				changes++;
				m.awake = true;
				Send(m, "Awake");
			}
			if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Walk(go))
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						Wake(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour m && m.awake)
				{
					coroutines.RemoveAll(r => r.owner == m);
					if (m.enabled) Send(m, "OnDisable");
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name)
		{
			MethodInfo m = Method(owner.GetType(), name);
			if (m == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			try
			{
				Coroutine co = Run(owner, (IEnumerator)m.Invoke(owner, null));
				co.name = name;
				return co;
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, string name)
		{
			coroutines.RemoveAll(co => co.owner == owner && co.name == name);
		}

		static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (Step(co)) coroutines.Add(co);
			return co;
		}

		static bool Step(Coroutine co)
		{
			if (!co.routine.MoveNext()) return false;
			co.frame = frame + 1;
			// Only WaitForSeconds delays the next step here; any other yielded value resumes on
			// the next frame, a yielded coroutine included, whereas Unity waits for a yielded
			// coroutine to finish.
			co.until = co.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
			return true;
		}

		internal static void Frame(float dt)
		{
			frame++;
			Time.unscaled += dt;
			Time.unscaledDelta = dt;
			float scaled = dt * Time.timeScale;
			foreach (MonoBehaviour m in Running())
				if (!m.started && Runs(m))
				{
					m.started = true;
					Send(m, "Start");
				}
			Time.delta = Time.fixedDeltaTime;
			// Runs as many fixed steps as the scaled time allows, with no cap such as Unity's
			// Time.maximumDeltaTime.
			for (fixedLeft += scaled; fixedLeft >= Time.fixedDeltaTime - 1e-6f; fixedLeft -= Time.fixedDeltaTime)
				Call(Receivers("FixedUpdate"), "FixedUpdate");
			Time.now += scaled;
			Time.delta = scaled;
			Call(Receivers("Update"), "Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co) || co.frame > frame || Time.now < co.until - 1e-6) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !Step(co)) coroutines.Remove(co);
			}
			Call(Receivers("LateUpdate"), "LateUpdate");
			// OnGUI is sent once a frame here, while Unity sends it once per GUI event, which
			// makes several calls a frame.
			Call(Receivers("OnGUI"), "OnGUI");
			GUILayout.pressed.Clear();
			EndOfFrame();
		}

		internal static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c) DestroyComponent(c);
				else o.destroyed = true;
			}
			if (pendingLevel != null)
			{
				foreach (GameObject root in roots.ToArray())
					if (!root.asset && !root.keep) DestroyNow(root);
				Application.level = pendingLevel;
				pendingLevel = null;
			}
		}

		static void DestroyComponent(Component c)
		{
			changes++;
			if (c is MonoBehaviour m && m.awake && c.gameObject.InScene)
			{
				if (m.enabled && c.gameObject.activeInHierarchy) Send(m, "OnDisable");
				Send(m, "OnDestroy");
			}
			coroutines.RemoveAll(r => r.owner == c);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		static void DestroyNow(GameObject go)
		{
			changes++;
			if (go.InScene && go.activeInHierarchy) Deactivate(go);
			List<GameObject> tree = Walk(go);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour m && m.awake && go.InScene) Send(m, "OnDestroy");
					coroutines.RemoveAll(r => r.owner == c);
					c.destroyed = true;
				}
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			roots.Remove(go);
			foreach (GameObject g in tree) g.destroyed = true;
		}

		internal static Object Clone(Object original)
		{
			if (original is Component oc)
			{
				GameObject copyGo = (GameObject)Clone(oc.gameObject);
				return copyGo.components[oc.gameObject.components.IndexOf(oc)];
			}
			if (!(original is GameObject source)) return original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) Remap(c, (Component)pair.Value, map);
			Activate(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag };
			go.SetActive(source.activeSelf);
			if (parent != null)
			{
				roots.Remove(go);
				go.transform.parentT = parent;
				parent.children.Add(go.transform);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).CopyEnabled(b);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type t = copy.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(copy, Copy(f.GetValue(source), map));
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		/// <summary>
		/// Only UnityEngine objects, arrays and generic lists are remapped or copied; any other
		/// reference, such as a field holding a serializable class, is shared by the source and the
		/// clone, whereas Unity's Instantiate gives the clone its own copy.
		/// </summary>
		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			return value;
		}

		internal static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root))
				{
					go.destroyed = true;
					foreach (Component c in go.components) c.destroyed = true;
				}
			roots.Clear();
			changes++;
			destroyQueue.Clear();
			coroutines.Clear();
			pendingLevel = null;
			loading = null;
			frame = 0;
			fixedLeft = 0;
		}
	}
}
