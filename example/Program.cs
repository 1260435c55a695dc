// The engine's part in code: builds the two levels and feeds them the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Level builders indexed by level number: Launch and LoadLevel take an index into this array,
	/// so 0 is the menu and 1 the game.
	/// </summary>
	public static Action[] levels = { Menu, Game };
	/// <summary>
	/// Handlers for the objects passed to Button, keyed by the object itself, which Click reaches
	/// only through the object GameObject.Find returns by name.
	/// </summary>
	static Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

	static void Main () {
		Application.Launch(levels, 0);
		string line;
		while ((line = Console.ReadLine()) != null) {
			// A line is either "click NAME", which clicks and runs one frame, or a frame count
			// followed by held keys, such as "30 W touch", which holds W and one touch for 30
			// frames.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			// Input is cleared for every line, so keys are held only during that line's frames.
			Input.keys.Clear();
			Input.touchCount = 0;
			if (words[0] == "click") {
				Click(words[1]);
				Application.Frame();
			} else {
				foreach (string key in words.Skip(1)) {
					if (key == "touch")
						Input.touchCount = 1;
					else
						Input.keys.Add(Enum.Parse<KeyCode>(key));
				}
				for (int i = int.Parse(words[0]); i > 0; i--)
					Application.Frame();
			}
			Console.WriteLine("> " + line);
			foreach (GameObject o in Application.objects.Where(o => o.activeSelf)) {
				Text text = o.GetComponent<Text>();
				Vector3 p = o.transform.position;
				// Invariant formatting keeps a dot as the decimal separator whatever the machine's
				// culture.
				Console.WriteLine(FormattableString.Invariant($"  {o.name} ({p.x:0.00}, {p.y:0.00})") + (text == null ? "" : $" \"{text.text}\""));
			}
		}
	}

	// A button that is not shown can't be clicked
	public static void Click (string name) {
		GameObject button = GameObject.Find(name);
		if (button != null && buttons.ContainsKey(button))
			buttons[button]();
	}

	static GameObject Button (GameObject button, Action click) {
		buttons[button] = click;
		return button;
	}

	/// <summary>
	/// Inactive objects are skipped by Frame and by GameObject.Find until SetActive(true).
	/// </summary>
	static GameObject Hidden (string name) {
		GameObject o = new GameObject(name);
		o.SetActive(false);
		return o;
	}

	static Transform Place (string name, float x, float y) {
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, 0);
		return t;
	}

	static void Menu () {
		UIMaster menu = new GameObject("Menu").AddComponent<UIMaster>();
		menu.playBtn = Button(new GameObject("PlayButton"), menu.PlayClick);
		Button(new GameObject("CreditsButton"), menu.CreditsClick);
		menu.credits = Hidden("Credits");
		menu.highScoreUI = new GameObject("HighScore").AddComponent<Text>();
	}

	static void Game () {
		GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
		master.startPos = 1.2f;
		master.startSpeed = 3;
		master.speedChangeTime = 5;
		master.doubleScoreTime = 5;
		master.foodSpawnTime = 4;
		master.pillowSpawnTime = 2;
		master.spawner = Place("Spawner", 0, -6);
		// Food and Pillow are created inactive as templates; the copies named with "(Clone)",
		// which the tests find active, are the ones that move and collide.
		master.food = Hidden("Food");
		master.food.AddComponent<FoodController>().foodPoints = 10;
		master.food.AddComponent<Collider>();
		master.pillow = Hidden("Pillow");
		master.pillow.AddComponent<PillowController>();
		master.pillow.AddComponent<Collider>();
		master.gameoverUI = Hidden("GameOver");
		master.backbtnUI = Button(Hidden("BackButton"), master.BackButton);
		master.scoreUI = new GameObject("Score").AddComponent<Text>();

		Transform player = Place("Player", 0, 1.8f);
		player.gameObject.AddComponent<Collider>();
		Controller controller = player.gameObject.AddComponent<Controller>();
		controller.master = master;
		controller.speed = 2;
		controller.sizes = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Each size object starts at the player's place and is parented to it, so it follows
			// the player's moves.
			controller.sizes[i] = Place("Size" + (i + 1), 0, 1.8f).gameObject;
			controller.sizes[i].transform.parent = player;
		}

		ScrollEnvironment scroll = new GameObject("Background").AddComponent<ScrollEnvironment>();
		scroll.moveSpeed = 10;
		for (int i = 0; i < 2; i++) {
			// Backgrounds sit 10 apart, at y 0 and -10, and each spawn point 10 below its
			// background, at -10 and -20, parented so it moves with it.
			scroll.bg[i] = Place("Background" + i, 0, -10 * i).gameObject;
			scroll.spawns[i] = Place("Spawn" + i, 0, -10 * i - 10);
			scroll.spawns[i].parent = scroll.bg[i].transform;
		}
	}
}
