// The host's side of the stand-in engine: what the Unity editor and player do around the scripts
// (run frames, load assets, deliver input, physics and animation events). No file of src/ calls it;
// the start and the tests do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;

		public static void Reset()
		{
			Engine.Reset();
			PlayerPrefs.DeleteAll();
			Resources.assets.Clear();
			Time.now = Time.unscaled = 0;
			Time.delta = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Application.level = "";
			Application.runtime = RuntimePlatform.LinuxPlayer;
			Application.quit = false;
			Input.held.Clear();
			// Random gets a fixed seed of 1, so every run after Reset draws the same numbers,
			// unlike Unity, which seeds it differently on each start.
			Random.rng = new System.Random(1);
			Social.leaderboardShown = 0;
			AndroidJavaObject.calls.Clear();
			GUILayout.pressed.Clear();
			GUILayout.typed.Clear();
			GoogleAnalyticsV3.hits.Clear();
			UnityEngine.Advertisements.Advertisement.Reset();
			Soomla.Store.SoomlaStore.Reset();
		}

		public static void Load(string level, Action build)
		{
			Engine.loading = new List<Component>();
			try
			{
				build();
			}
			finally
			{
				List<Component> woken = Engine.loading;
				Engine.loading = null;
				Application.level = level;
				foreach (Component c in woken)
					if (!c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy) Engine.Wake(c);
			}
		}

		/// <summary>
		/// Each frame advances time by a fixed step, 0.02 s unless given, unlike Unity, where the
		/// frame time varies from frame to frame.
		/// </summary>
		public static void Frame(float seconds = FrameTime)
		{
			Engine.Frame(seconds);
		}

		public static void Run(float seconds, float frame = FrameTime)
		{
			for (double end = Time.unscaled + seconds - 1e-6; Time.unscaled < end;) Engine.Frame(frame);
		}

		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				go.asset = true;
				Engine.roots.Remove(go);
				Engine.changes++;
			}
			Resources.assets[path] = asset;
		}

		public static void Send(GameObject target, string message, params object[] args)
		{
			foreach (Component c in target.components.ToArray())
				if (c is MonoBehaviour) Engine.Send(c, message, args);
		}

		public static void SendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour m in Engine.Running()) Engine.Send(m, message, args);
		}

		public static void Key(KeyCode key, bool held)
		{
			if (held) Input.held.Add(key);
			else Input.held.Remove(key);
		}

		public static void SetPlatform(RuntimePlatform platform) => Application.runtime = platform;
		public static bool QuitAsked => Application.quit;

		public static void SetState(Animator animator, string state) => animator.state = state;
		public static IReadOnlyList<string> Triggers(Animator animator) => animator.triggers;
		public static float Float(Animator animator, string name) => animator.floats.TryGetValue(name, out float v) ? v : 0;

		public static void Press(string label) => GUILayout.pressed.Add(label);
		public static void Type(string label, string text) => GUILayout.typed[label] = text;

		public static int LeaderboardShown => Social.leaderboardShown;
		public static IReadOnlyList<string> JavaCalls => AndroidJavaObject.calls;
	}
}
