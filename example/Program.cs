// The start: the host's part for the first scenes. It builds the Logo scene's objects as the
// editor's scene holds them, runs frames, ends the sprite's fade as its tween does, and prints the
// scene that the Logo opens; then it builds the Loading scene and prints the tip and the next scene.
using System;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Host.Reset();

		LogoAct logo = null;
		TweenAlpha fade = null;
		Host.Load("Logo", () =>
		{
			GameObject sprite = new GameObject("Sprite");
			sprite.transform.parent = new GameObject("UI Root").transform;
			fade = sprite.AddComponent<TweenAlpha>();
			fade.from = 0;
			logo = new GameObject("Logo").AddComponent<LogoAct>();
		});
		while (fade.enabled) Host.Frame();
		logo.CheckAlpha();
		while (Application.loadedLevelName == "Logo") Host.Frame();
		Console.WriteLine("Logo opens: " + Application.loadedLevelName);

		Host.Load("Loading", () =>
		{
			new GameObject("TipLabel").AddComponent<UILabel>();
			new GameObject("Loading").AddComponent<LoadingAct>();
		});
		Host.Frame();
		float shown = Time.time;
		Console.WriteLine("Tip: " + GameObject.Find("TipLabel").GetComponent<UILabel>().text);
		while (Application.loadedLevelName == "Loading") Host.Frame();
		Console.WriteLine("Loading opens: " + Application.loadedLevelName + " after " + (Time.time - shown).ToString("0.0") + " s");
	}
}
