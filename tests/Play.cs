using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start does: the scenes as it lays them out, input as a player types it.
static class Play {
	// A fresh device holding these prefs (key, value, ...), at the given scene.
	public static void Open (string scene, params object[] prefs) { Open(scene, false, prefs); }

	public static void Open (string scene, bool touch, params object[] prefs) {
		PlayerPrefs.DeleteAll();
		for (int i = 0; i < prefs.Length; i += 2) {
			if (prefs[i + 1] is int) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
			else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
		}
		Random.seed = 1;
		Scenes.Register(touch);
		UnityPlayer.Start(scene);
	}

	// The main menu, from init, with the splash already seen.
	public static void Menu (params object[] prefs) {
		Open("init", new object[] { "showSplash", "false" }.Concat(prefs).ToArray());
		Do("wait 2");
	}

	// Play, picked from the menu, once the ship has glided to the centre.
	public static void Game (params object[] prefs) {
		Menu(prefs);
		Do("key Space", "wait 45");
	}

	public static void Do (params string[] commands) {
		foreach (string command in commands) Assert.Null(Program.Run(command));
	}

	public static T Get<T> (string path) where T : Component {
		return (T)GameObject.Find(path).GetComponent(typeof(T));
	}

	public static bool Shows (string text) {
		return Program.Texts().Any(row => row.Contains(text));
	}
}
