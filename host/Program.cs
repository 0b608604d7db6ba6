// Does the engine's part: loads the scenes that Scenes builds, delivers taps, triggers, collisions,
// joint breaks and the back key, runs the frames and prints what changed. The game starts at the
// main menu (scene 1) and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// The last state printed, key by key; Print writes only entries that differ from it, so the
	/// output shows changes rather than the whole scene.
	/// </summary>
	static Dictionary<string, string> shown = new Dictionary<string, string> ();

	static Program () {
		// Runs inside Engine.Frame, after the old objects are cleared: it builds the new scene and
		// snapshots it at once, so the freshly built objects are not printed as changes and only
		// what Awake, Start and later frames alter is shown.
		SceneManager.sceneLoaded += scene => {
			Scenes.Build (scene.buildIndex);
			Console.WriteLine ("scene " + scene.buildIndex);
			shown = State ();
		};
	}

	public static void Main () {
		Load (1);
		string line;
		// Stops at end of input or once Application.Quit has set Engine.quit; a bad line's
		// ArgumentException is printed and the loop goes on.
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			try {
				Command (line);
			} catch (ArgumentException e) {
				Console.WriteLine (e.Message);
			}
		}
	}

	public static void Command (string line) {
		// Text after '#' is dropped and runs of spaces are ignored, so "tap  Play # go" gives the
		// words tap and Play, and a blank or comment-only line does nothing.
		var word = line.Split ('#') [0].Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return;
		Console.WriteLine ("> " + string.Join (" ", word));
		string Arg (int i) => i < word.Length ? word [i] : throw new ArgumentException ("missing argument: " + line);
		switch (word [0]) {
		case "tap": Tap (Arg (1)); break;
		case "enter": Enter (Arg (1), Arg (2)); break;
		case "hit": Hit (Arg (1), Arg (2)); break;
		case "break": Break (Arg (1)); break;
		case "back": Back (); break;
		case "wait": Wait (float.TryParse (Arg (1), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) ? seconds : throw new ArgumentException ("not a number: " + word [1])); break;
		default: throw new ArgumentException ("unknown command: " + word [0]);
		}
	}

	/// <summary>
	/// LoadScene only records the request; the frame that Step runs switches the scene and raises
	/// sceneLoaded.
	/// </summary>
	public static void Load (int index) {
		SceneManager.LoadScene (index);
		Step ();
	}

	public static void Tap (string name) {
		var button = Find (name).GetComponent<Button> ();
		// A button that is missing, not interactable or hidden in its hierarchy is reported, not
		// pressed; the frame runs either way.
		if (button != null && button.interactable && button.gameObject.activeInHierarchy)
			button.onClick.Invoke ();
		else
			Console.WriteLine (name + " can't be pressed");
		Step ();
	}

	public static void Enter (string trigger, string other) {
		Find (trigger).SendMessage ("OnTriggerEnter", Find (other).GetComponent<Collider> ());
		Step ();
	}

	public static void Hit (string name, string other) {
		Find (name).SendMessage ("OnCollisionEnter", new Collision (Find (other).transform));
		Step ();
	}

	public static void Break (string name) {
		Find (name).SendMessage ("OnJointBreak", 0f);
		Step ();
	}

	public static void Back () {
		// The key counts as held for this one frame only, since Frame clears heldKey at its end.
		Engine.heldKey = KeyCode.Escape;
		Step ();
	}

	public static void Wait (float seconds) {
		// At least one frame runs, and the state is printed once at the end, so a change undone
		// within the wait is not shown.
		Engine.Run (seconds);
		Print ();
	}

	public static GameObject Find (string name) => Engine.Objects.Find (o => o.name == name) ?? throw new ArgumentException ("no object " + name);

	static void Step () {
		Engine.Frame ();
		Print ();
	}

	static void Print () {
		var now = State ();
		// Activation prints as +Name or -Name, anything else as key = value; keys gone since the
		// last print are not reported.
		foreach (var (key, value) in now)
			if (!shown.TryGetValue (key, out var old) || old != value)
				Console.WriteLine (value is "+" or "-" ? value + key : key + " = " + value);
		shown = now;
	}

	static Dictionary<string, string> State () {
		var state = new Dictionary<string, string> {
			["timeScale"] = Time.timeScale.ToString (CultureInfo.InvariantCulture),
			["AudioListener.pause"] = AudioListener.pause.ToString ()
		};
		foreach (var o in Engine.Objects) {
			state [o.name] = o.activeSelf ? "+" : "-";
			foreach (var b in o.GetComponents<Behaviour> ())
				state [o.name + "." + b.GetType ().Name + ".enabled"] = b.enabled.ToString ();
			var text = o.GetComponent<Text> ();
			if (text != null)
				state [o.name + ".text"] = text.text;
			var button = o.GetComponent<Button> ();
			if (button != null)
				state [o.name + ".interactable"] = button.interactable.ToString ();
		}
		return state;
	}
}
