// Stand-in for Unity's static services: Time (moved only by the host's frames), Application
// (scene loads at the end of the frame), PlayerPrefs (in memory), Debug, Input, Screen and the
// inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static double unscaled;
		internal static float delta;
		internal static float unscaledDelta;
		internal const float fixedDeltaTime = 0.02f;

		public static float time => (float)now;
		public static float deltaTime => delta;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup => (float)unscaled;
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}

	public static class Application
	{
		internal static string level = "";
		internal static RuntimePlatform runtime = RuntimePlatform.LinuxPlayer;
		internal static bool quit;

		public static string loadedLevelName => level;
		public static RuntimePlatform platform => runtime;

		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		public static void Quit()
		{
			quit = true;
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public static int GetInt(string key) => Get(key, 0);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false here, while Unity answers true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild => false;

		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => held.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed sizes here, while Unity reports the current screen or window size in
		/// pixels.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public sealed class HideInInspector : Attribute { }

	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored here: AddComponent does not add the required component, as Unity
		/// does.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}
}
