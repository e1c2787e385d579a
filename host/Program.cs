// The start: does the Unity player's part. It lays out the scenes (Scenes.cs), starts at init, runs
// frames of 1/60 s and reads one command a line from standard input; after each it prints what the
// screen would show. "--touch" lays the game scene out for touch controls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static int Main (string[] args) {
		Start(args.Contains("--touch"));
		Dictionary<string, int> seen = Visible();
		string line;
		while (!UnityPlayer.quit && (line = Console.ReadLine()) != null) {
			string error = Run(line);
			if (error != null) Console.WriteLine(error);
			else seen = Show(seen);
		}
		return 0;
	}

	public static void Start (bool touch) {
		Scenes.Register(touch);
		UnityPlayer.Start("init");
	}

	// Runs one typed command; returns what was wrong with it, or null.
	public static string Run (string line) {
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length == 0 ? "" : w[0]) {
			case "wait":
				Frames((int)Number(w, 1, 1));
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				Frames(1);
				break;
			case "button":
				Input.SetButton(w[1], true);
				Frames(1);
				Input.SetButton(w[1], false);
				break;
			case "axis":
				Input.SetAxis(w[1], Number(w, 2, 0));
				Frames((int)Number(w, 3, 1));
				Input.SetAxis(w[1], 0);
				break;
			case "touch":
				Vector2 at = new Vector2(Number(w, 1, 0), Number(w, 2, 0));
				for (int i = 0; i < Number(w, 3, 1); i++) {
					Input.touches = new[] { new Touch { position = at, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } };
					Frames(1);
				}
				Input.touches = new Touch[0];
				break;
			case "menu":
				OuyaSDK.MenuButtonUp();
				Frames(1);
				break;
			default:
				return "commands: wait N | key K | button B | axis NAME VALUE [N] | touch X Y [N] | menu";
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			return "can't read: " + line;
		}
		return null;
	}

	static float Number (string[] w, int i, float otherwise) {
		return i < w.Length ? float.Parse(w[i], CultureInfo.InvariantCulture) : otherwise;
	}

	static void Frames (int n) {
		for (int i = 0; i < n && !UnityPlayer.quit; i++) UnityPlayer.Frame();
	}

	// Prints the scene, its visible texts row by row, the objects shown or hidden since the last
	// command and the sounds started.
	static Dictionary<string, int> Show (Dictionary<string, int> seen) {
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (string row in Texts()) Console.WriteLine("  " + row);
		Dictionary<string, int> now = Visible();
		List<string> shown = new List<string>(), hidden = new List<string>();
		foreach (string label in now.Keys.Union(seen.Keys)) {
			int was, count;
			seen.TryGetValue(label, out was);
			now.TryGetValue(label, out count);
			if (count != was) (count > was ? shown : hidden).Add(label + (Math.Abs(count - was) > 1 ? " x" + Math.Abs(count - was) : ""));
		}
		if (shown.Count > 0) Console.WriteLine("shown: " + string.Join(", ", shown));
		if (hidden.Count > 0) Console.WriteLine("hidden: " + string.Join(", ", hidden));
		if (UnityPlayer.soundsStarted.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", UnityPlayer.soundsStarted));
		UnityPlayer.soundsStarted.Clear();
		return now;
	}

	// The visible texts from the top down, those on one line joined; a colour other than white
	// follows as #RRGGBB.
	public static List<string> Texts () {
		var texts = new List<KeyValuePair<Vector3, string>>();
		foreach (GameObject go in OnScreen()) {
			TextMesh mesh = go.GetComponent(typeof(TextMesh)) as TextMesh;
			GUIText gui = go.GetComponent(typeof(GUIText)) as GUIText;
			if (mesh != null && go.renderer.enabled && mesh.text != "") texts.Add(new KeyValuePair<Vector3, string>(go.transform.position, mesh.text + Hex(go.renderer.material.color)));
			else if (gui != null && gui.enabled && gui.text != "") texts.Add(new KeyValuePair<Vector3, string>(go.transform.position, gui.text));
		}
		return texts.OrderBy(t => -t.Key.y).ThenBy(t => t.Key.x)
			.GroupBy(t => Math.Round(t.Key.y, 1)).Select(row => string.Join("  ", row.Select(t => t.Value))).ToList();
	}

	static string Hex (Color c) {
		if (c.r == 1 && c.g == 1 && c.b == 1) return "";
		return string.Format(" #{0:X2}{1:X2}{2:X2}", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
	}

	// The objects drawn that aren't texts, counted by their path.
	static Dictionary<string, int> Visible () {
		Dictionary<string, int> visible = new Dictionary<string, int>();
		foreach (GameObject go in OnScreen()) {
			if (go.renderer == null || !go.renderer.enabled || go.GetComponent(typeof(TextMesh)) != null) continue;
			string label = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) label = t.name + "/" + label;
			label = label.Replace("(Clone)", "");
			int count;
			visible.TryGetValue(label, out count);
			visible[label] = count + 1;
		}
		return visible;
	}

	// Active objects within the main camera's view, or all active objects where there's no camera.
	static IEnumerable<GameObject> OnScreen () {
		Camera cam = Camera.main;
		foreach (GameObject go in UnityPlayer.objects) {
			if (!go.activeInHierarchy) continue;
			Vector3 p = cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
			if (cam == null || (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)) yield return go;
		}
	}
}
