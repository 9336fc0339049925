// Stand-ins for the platform services that Unity reaches: UnityEngine.Social (Google Play
// sign-in: no account here, so sign-in fails), AndroidJavaClass (each static call to a Java
// plugin is recorded with its arguments) and GUILayout (immediate-mode GUI: a button answers true
// when the host has pressed its label).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static int leaderboardShown;

		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) => callback(false);
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ShowLeaderboardUI() => leaderboardShown++;
	}

	public class AndroidJavaObject
	{
		internal static readonly List<string> calls = new List<string>();
		internal string className;

		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}

	public static class GUILayout
	{
		internal static readonly HashSet<string> pressed = new HashSet<string>();
		internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

		public static bool Button(string text) => pressed.Remove(text);

		public static void Space(float pixels) { }
	}
}
