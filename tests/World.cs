using System;
using System.IO;
using HyperCasual;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Statics live for the whole run as in Unity: one scene; each test starts a round on fresh saved data
public static class World
{
	public static readonly Scene Scene;

	/// <summary>
	/// Runs once, on first access to World.
	/// </summary>
	static World() => Scene = Scene.Load();

	public static StringWriter NewRound()
	{
		// Saved data is wiped before Title, so counters start at 0 and Title's reset still fires.
		PlayerPrefs.DeleteAll();
		StateManager.Change(StateManager.Title);
		var screen = new StringWriter();
		// Output goes to the returned writer so tests can read Debug.Log lines.
		Console.SetOut(screen);
		return screen;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			PlayerLoop.Frame();
	}

	public static bool Unlocked(string skin) => SkinManager.Instance.GetSkinGroup("Character").Skins.Find(s => s.Name == skin).IsUnlocked;
}
