// Does the engine's part: builds each scene's objects in code, with the fields that the scripts
// read wired as the editor would. There are no scene files.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// Called from the sceneLoaded handler: 1 is the main menu, 5 mode selection, 2 level select, 3
	/// and 4 gameplay with 4 chained; any other index builds nothing and leaves an empty scene.
	/// </summary>
	public static void Build (int index) {
		switch (index) {
		case 1: Menu (); break;
		case 5: Modes (); break;
		case 2: LevelButtons (); break;
		case 3: case 4: Gameplay (index == 4); break;
		}
	}

	/// <summary>
	/// The GameObject constructor adds itself to Engine.Objects, so everything made here belongs to
	/// the current scene until the next load clears that list.
	/// </summary>
	static GameObject Make (string name, bool active = true, GameObject parent = null, string tag = "Untagged") {
		var made = new GameObject (name) { tag = tag };
		made.SetActive (active);
		made.transform.parent = parent?.transform;
		return made;
	}

	/// <summary>
	/// Returns the object rather than the component so calls nest: With&lt;Collider&gt;
	/// (With&lt;Rigidbody&gt; (obj)) adds a Rigidbody, then a Collider.
	/// </summary>
	static GameObject With<T> (GameObject target) where T : Component, new () {
		target.AddComponent<T> ();
		return target;
	}

	static Button MakeButton (string name, Action click, bool active = true) {
		var button = Make (name, active).AddComponent<Button> ();
		button.onClick.AddListener (click);
		return button;
	}

	static void Menu () {
		var menu = Make ("MainMenu").AddComponent<MainMenu> ();
		menu.RateUs = Make ("RateUs", false);
		menu.ExitDialog = Make ("ExitDialog", false);
		MakeButton ("Play", menu.PlayBtn);
		MakeButton ("Exit", menu.Exit);
		MakeButton ("MoreFun", menu.MoreFunBtn);
		MakeButton ("RemoveAds", menu.RemoveAdsUp);
		MakeButton ("Restore", menu.RestorePurchases);
		MakeButton ("Leaderboard", menu.OnShowLeaderBoard);
	}

	static void Modes () {
		var modes = Make ("ModeSelection").AddComponent<ModeSelection> ();
		modes.Loading = Make ("Loading", false);
		MakeButton ("Basic", () => modes.SelectMode (0));
		modes.ChainMode = MakeButton ("ChainMode", () => modes.SelectMode (1));
		// Starts not interactable, so Program.Tap reports it as not pressable until something
		// turns interactable on.
		modes.ChainMode.interactable = false;
		MakeButton ("Back", modes.Back);
	}

	static void LevelButtons () {
		var select = Make ("LevelSelect").AddComponent<LevelSelect> ();
		select.Load_Screen = Make ("LoadScreen", false);
		select.Locked = true;
		for (int i = 1; i <= 10; i++) {
			// A fresh copy per pass, so each button's lambda keeps its own number; capturing the
			// shared loop variable would give every button 11.
			int level = i;
			select.LevelButtons.Add (MakeButton ("Level" + i, () => select.PlayLevel (level)));
		}
		select.FillBar = Make ("FillBar").AddComponent<Slider> ();
		MakeButton ("Back", select.BackBtn);
		MakeButton ("Quit", select.GameQuit);
	}

	static void Gameplay (bool chained) {
		// One gameplay scene holds all ten levels with their roots hidden, plus cars, cameras,
		// balls, panels and buttons; the chained variant adds a player car, a rival and a chain.
		var manager = Make ("LevelManager").AddComponent<LevelManager> ();
		var player = manager.PlayerMain = Make ("PlayerMain");
		var timer = Make ("Timer", false);
		var instruction = Make ("Instruction", false);
		// Every panel starts hidden; Timer_txt and InstructionText are children of Timer and
		// Instruction, so they are hidden with their parents.
		manager.Game_Elements = new Game_Dialogues {
			Timer = timer, Timer_txt = Make ("Timer_txt", true, timer).AddComponent<Text> (),
			Instruction_Panel = instruction, InstructionText = Make ("InstructionText", true, instruction).AddComponent<Text> (),
			GameExit = Make ("GameExit", false), LevelFailed = Make ("LevelFailed", false), LevelComplete = Make ("LevelComplete", false),
			FinalComplete = Make ("FinalComplete", false), LoadingScreen = Make ("LoadingScreen", false)
		};
		// Background gets an AudioSource on the object itself, FX is the AudioSource; the two
		// clips carry only names, which tests compare.
		manager.SFX_Elements = new SFX_Objects {
			CoundDownSFX = Make ("CountDown", false), Background_SFX = With<AudioSource> (Make ("Background")),
			FXAudioSource = Make ("FX").AddComponent<AudioSource> (),
			LevelCompleteSFX = new AudioClip { name = "LevelComplete" }, LevelFailedSFX = new AudioClip { name = "LevelFailed" }
		};
		// Levels[i - 1] holds level i: spawn at z = 100·i, a hidden root named Level plus i, one
		// objective, even levels timed at 20 + 5·i seconds, so level 10 gets 70.
		manager.Levels = Enumerable.Range (1, 10).Select (i => {
			var spawn = Make ("Spawn" + i).transform;
			spawn.position = new Vector3 (0, 0, 100 * i);
			return new Level_Data {
				SpawnPoint = spawn, LevelObject = Make ("Level" + i, false), Objective = 1, isTimeBased = i % 2 == 0, LevelTime = 20 + 5 * i,
				Instruction = "Drive to the finish line" + (i % 2 == 0 ? " before the time runs out" : "") + (i > 3 ? " and keep clear of the giant balls" : "")
			};
		}).ToArray ();

		var refs = Make ("Allref").AddComponent<Allref> ();
		refs._levelmanger = manager;
		// Three hidden basic-mode cars tagged Player1, all under PlayerMain, each with its own
		// wreck script; _CarCameras lists their wreck cameras in the same order.
		refs._Cars = new [] { Car ("Car1", "Player1", false, player), Car ("Car2", "Player1", false, player), Car ("Car3", "Player1", false, player) };
		refs._CarCameras = new [] { With<Animator> (Make ("CarCam1", false)), With<Animator> (Make ("CarCam2", false)), With<Animator> (Make ("CarCam3", false)) };
		refs._rcccamera = refs._rcccameraObj = With<RCC_Camera> (Make ("RCCCamera"));
		// Ball1 and Ball2 form the first group, Ball3 the second.
		refs._GiantBalls = new [] { Ball ("Ball1"), Ball ("Ball2") };
		refs._SecondGiantBalls = new [] { Ball ("Ball3") };
		refs._FirstLevelCam = Make ("FirstLevelCam", false);
		refs._rccControls = new [] { With<Image> (Make ("Gas")), With<Image> (Make ("Brake")) };
		// The controls start on buttons, so the switch to the steering wheel is the one shown.
		refs._toSteeringWheelBtn = MakeButton ("ToSteeringWheel", () => manager.ControlChange (1)).gameObject;
		refs._toButtonBtn = MakeButton ("ToButtons", () => manager.ControlChange (2), false).gameObject;
		refs._FXCarBlast = Make ("CarBlast").AddComponent<AudioSource> ();

		Make ("Finish").AddComponent<FinishPointTrigger> ();
		// A second FinishPointTrigger with toEnd off; entering it is what shows Ball3 in the
		// tests.
		Make ("BallTrigger").AddComponent<FinishPointTrigger> ().toEnd = false;
		MakeButton ("Play", () => { manager.HideInstruction (); manager.StartAI (); });
		MakeButton ("Pause", manager.PauseGame);
		MakeButton ("Resume", manager.ResumeGame);
		MakeButton ("Retry", manager.RetryLevel);
		MakeButton ("Next", manager.NextLevel);
		MakeButton ("Menu", manager.MainMenu);
		MakeButton ("Leaderboard", manager.OnShowLeaderBoard);

		// Chained mode adds the player car Car, tagged Player and shown under PlayerMain, with a
		// Camera child that starts disabled; a parentless AICar whose AI controller starts
		// disabled and whose wreck script is AIexplosion; and a Chain object running CheckScript.
		if (chained) {
			var camera = Make ("Camera", true, Car ("Car", "Player", true, player));
			camera.AddComponent<Camera> ().enabled = false;
			camera.AddComponent<Animator> ();
			var rival = Body ("AICar", "AICar", true, null, out var blast, out var parts);
			rival.AddComponent<RCC_AICarController> ().enabled = false;
			var wreck = rival.AddComponent<AIexplosion> ();
			wreck.Explosion = blast;
			wreck.carPart = parts;
			Make ("Chain").AddComponent<CheckScript> ();
		}
	}

	static GameObject Car (string name, string tag, bool active, GameObject parent) {
		var car = Body (name, tag, active, parent, out var blast, out var parts);
		var wreck = car.AddComponent<explosion> ();
		wreck.Explosion = blast;
		wreck.carPart = parts;
		return car;
	}

	/// <summary>A car body: its Fire child first, an explosion object and two parts that fly off.</summary>
	static GameObject Body (string name, string tag, bool active, GameObject parent, out GameObject blast, out GameObject[] parts) {
		// Adds a Rigidbody, a Collider and the car controller, in that order.
		var car = With<RCC_CarControllerV3> (With<Collider> (With<Rigidbody> (Make (name, active, parent, tag))));
		Make (name + "Fire", false, car);
		// The explosion object has no parent, so hiding the car does not hide it.
		blast = Make (name + "Explosion", false);
		parts = new [] { Part (name + "Part1", car), Part (name + "Part2", car) };
		return car;
	}

	static GameObject Part (string name, GameObject car) {
		var part = Make (name, true, car);
		part.AddComponent<MeshCollider> ().enabled = false;
		// Kinematic, so AddForce leaves the part still for as long as that flag stays set; its
		// collider starts disabled too.
		part.AddComponent<Rigidbody> ().isKinematic = true;
		return part;
	}

	static GameObject Ball (string name) {
		// Each ball starts hidden, tagged giantBalls, with a thrust of 500.
		var ball = With<Rigidbody> (Make (name, false, null, "giantBalls"));
		ball.AddComponent<ForcingGiantBalls> ().thrust = 500;
		return ball;
	}
}
