// The example plays the Unity host's part: it builds the game's three scenes with every public field
// wired as the inspector would, reads one command a line and runs frames of the stand-in engine.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// One engine frame in seconds; the wait command runs 30 of these a second, so "wait 2.1"
	/// rounds 63.0 to 63 frames.
	/// </summary>
	const float frame = 1f / 30;

	/// <summary>
	/// Runs before the first use of any Host member, so the scene table is filled even when tests
	/// call Run or Find without Main.
	/// </summary>
	static Host()
	{
		// The menu scene is a single qualitysetting script; Wire gives each of its public fields a
		// new object, and the four named ones start hidden.
		Engine.scenes["Main Menu"] = () => Wire(new GameObject("qualitysetting").AddComponent<qualitysetting>(), "lowimage", "mediumimage", "highimage", "settingpannel");
		Engine.scenes["GamePlay"] = GamePlay;
		Engine.scenes["Game Over"] = GameOverScene;
	}

	public static void Main()
	{
		Run("scene Main Menu");
		for (string line; (line = Console.ReadLine()) != null;)
			Run(line);
	}

	/// <summary>Carries out one command and answers it on the console.</summary>
	public static void Run(string line)
	{
		// Splits only at the first space into the command word and the rest, which stays whole so
		// that a scene name such as "Main Menu" survives.
		var words = line.Trim().Split(' ', 2);
		var rest = words.Length > 1 ? words[1] : "";
		// For tap and move the rest is split again on single spaces; a missing word shows up as
		// IndexOutOfRangeException and a bad number as FormatException, and the catch below
		// answers both.
		var numbers = rest.Split(' ');
		try {
			switch (words[0]) {
			case "scene":
				if (!Engine.scenes.ContainsKey(rest)) {
					Console.WriteLine("no scene " + rest + " in the build");
					break;
				}
				Engine.Load(rest);
				// One frame after loading lets the new scripts run Start and a first Update before
				// the scene is reported.
				Engine.Frame(frame);
				Console.WriteLine("scene " + Application.loadedLevelName);
				break;
			case "pref":
				var pref = rest.Split(' ', 2);
				// A value that reads as a whole number goes to SetInt, anything else to SetString;
				// "pref Level" with no value fails on pref[1] and is reported as unreadable.
				if (int.TryParse(pref[1], out var number))
					PlayerPrefs.SetInt(pref[0], number);
				else
					PlayerPrefs.SetString(pref[0], pref[1]);
				Console.WriteLine("pref " + pref[0] + " = " + pref[1]);
				break;
			case "wait":
				// Seconds become whole frames: 0.1 s gives 3, and 0.01 s gives none.
				for (int i = (int)Math.Round(Number(rest) * 30); i > 0; i--)
					Engine.Frame(frame);
				Console.WriteLine("waited " + rest + " s; scene " + Application.loadedLevelName);
				break;
			case "call":
				// Takes the first MonoBehaviour of each object and keeps the first whose own type
				// declares a public parameterless method of that name; inherited and private
				// methods are not found by this lookup.
				var script = Engine.objects.Select(o => o.GetComponent<MonoBehaviour>())
					.FirstOrDefault(s => s?.GetType().GetMethod(rest, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) != null);
				if (script == null) {
					Console.WriteLine("no script in " + Application.loadedLevelName + " has " + rest);
					break;
				}
				Engine.Call(script, rest);
				Engine.Frame(frame);
				Console.WriteLine("called " + rest + "; scene " + Application.loadedLevelName);
				break;
			case "tap":
				// The button-up flag holds for exactly one frame, so a script polling
				// GetMouseButtonUp sees the tap once.
				Input.mousePosition = new Vector3(Number(numbers[0]), Number(numbers[1]), 0);
				Input.mouseButtonUp = true;
				Engine.Frame(frame);
				Input.mouseButtonUp = false;
				Console.WriteLine("tapped " + rest + "; scene " + Application.loadedLevelName);
				break;
			case "key":
				if (!Enum.TryParse(rest, out KeyCode key)) {
					Console.WriteLine("no key " + rest);
					break;
				}
				Input.keys.Add(key);
				Engine.Frame(frame);
				Input.keys.Clear();
				Console.WriteLine("held " + key);
				break;
			case "move":
				var moved = Find(numbers[0]);
				if (moved == null) {
					Console.WriteLine("no object " + numbers[0]);
					break;
				}
				// Needs the name and three coordinates; the frame after the move lets raycasts and
				// the collision check see the new position.
				moved.transform.position = new Vector3(Number(numbers[1]), Number(numbers[2]), Number(numbers[3]));
				Engine.Frame(frame);
				Console.WriteLine("moved " + numbers[0] + "; scene " + Application.loadedLevelName);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("cannot read: " + line);
		}
	}

	/// <summary>
	/// Gives null when no object of the loaded scene has that name; among duplicates the first one
	/// created wins.
	/// </summary>
	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	static void Show()
	{
		var active = Engine.objects.Where(o => o.activeInHierarchy).ToList();
		Console.WriteLine("scene " + Application.loadedLevelName);
		Console.WriteLine("active: " + string.Join(", ", active.Select(o => o.name)));
		foreach (var text in active.Select(o => o.GetComponent<Text>()).Where(t => t != null))
			Console.WriteLine("text " + text.gameObject.name + ": \"" + text.text + "\"");
		Console.WriteLine("playing: " + string.Join(", ", active.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying).Select(a => a.clip.name)));
		Console.WriteLine("quality " + QualitySettings.GetQualityLevel() + ", timeScale " + Time.timeScale);
		foreach (var pref in PlayerPrefs.All)
			Console.WriteLine("pref " + pref.Key + " = " + pref.Value);
	}

	/// <summary>Wires each public field not yet set: an object named after the field, hidden when listed.</summary>
	static T Wire<T>(T script, params string[] hidden) where T : MonoBehaviour
	{
		// A boxed value-type field is never null, so numbers and flags are skipped, and fields set
		// before Wire, such as the HUD's trucks, are left as they are.
		foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => f.GetValue(script) == null)) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(script, new AudioClip { name = field.Name });
				continue;
			}
			var wired = new GameObject(field.Name);
			wired.SetActive(!hidden.Contains(field.Name));
			// A Text field gets the Text component of the new object; every other field gets the
			// GameObject itself.
			field.SetValue(script, field.FieldType == typeof(Text) ? wired.AddComponent<Text>() : wired);
		}
		return script;
	}

	/// <summary>
	/// The collider is a box of the given size centred on the position, which both Raycast and the
	/// collision check use.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
	{
		var box = new GameObject(name) { tag = tag };
		box.transform.position = position;
		box.AddComponent<Collider>().size = size;
		return box;
	}

	static void GamePlay()
	{
		// All four trucks start at (0, 2, 0) with frozen rigidbodies, each with its own BreakDown
		// child, inactive at start.
		var trucks = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			trucks[i] = Box("Truck" + (i + 1), new Vector3(0, 2, 0), new Vector3(2, 2, 4));
			trucks[i].AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			trucks[i].AddComponent<BreakDownVehicle>();
			trucks[i].AddComponent<RayCastController>();
			var effect = new GameObject("BreakDown" + (i + 1));
			effect.SetActive(false);
			effect.transform.SetParent(trucks[i].transform);
		}
		var hud = new GameObject("HudCamera").AddComponent<HudCameraScript>();
		foreach (var truck in trucks)
			truck.GetComponent<RayCastController>().hudCameraScript = hud;
		// The trucks are set before Wire so that Wire leaves these fields alone.
		hud.Truck = hud.Truck1 = trucks[0];
		hud.Truck2 = trucks[1];
		hud.Truck3 = trucks[2];
		hud.Truck4 = trucks[3];
		Wire(hud, "SkipLevelDialog", "pauseMenu", "Loading", "help", "racehelp", "brakehelp", "tilthelp",
			"schoolhelp", "officehelp", "homehelp", "hospitalhelp", "dinnerhelp");
		// Must follow Wire, which creates the spawnPoint and parkingPoint objects used as parents.
		// Level n spawns at x = 100n and its Finish-tagged parking box lies at (100n, 0, 50), so
		// level 4 parks at (400, 0, 50).
		for (int level = 1; level <= 30; level++) {
			var spawn = new GameObject("Spawn" + level);
			spawn.transform.position = new Vector3(level * 100, 2, 0);
			spawn.transform.SetParent(hud.spawnPoint.transform);
			Box("Parking" + level, new Vector3(level * 100, 0, 50), new Vector3(10, 1, 10), "Finish").transform.SetParent(hud.parkingPoint.transform);
		}
		// Levels 4 to 8 get two coins each, at z = 20 and z = 30 on that level's x.
		for (int level = 4; level <= 8; level++)
			for (int coin = 1; coin <= 2; coin++)
				Box("Coin" + level + "-" + coin, new Vector3(level * 100, 0, 10 + 10 * coin), new Vector3(2, 1, 2), "Coin");
		// The one obstacle stands on level 2's line, between its spawn and its parking box.
		Box("Hardle", new Vector3(200, 2, 25), new Vector3(6, 4, 2), "Hardle");
	}

	static void GameOverScene()
	{
		// A camera at the origin makes a screen point the same x and y in the world, and its ray
		// along +z meets the buttons at z = 10.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var over = Wire(new GameObject("GameOver").AddComponent<GameOver>(), "crash", "timeUp", "levelComplete", "loading",
			"levelSkippedDialog", "NextButtonSkip", "dialog", "rateusnew", "LevleSkipped", "nextButton", "coinstext", "coinsprite");
		// Buttons at screen points 100, 250, 400, 550 and 700 on the line y = 100; the dialog's two are its children.
		var buttons = new[] { over.restartButton, over.mainMenuButton, over.nextButton, over.dialogYesButton, over.dialogNoButton };
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].transform.position = new Vector3(100 + 150 * i, 100, 10);
			buttons[i].AddComponent<Collider>().size = new Vector3(100, 50, 1);
		}
		// Parented to the dialog, so they are active, and can be hit by a tap, only while the
		// dialog is shown.
		over.dialogYesButton.transform.SetParent(over.dialog.transform);
		over.dialogNoButton.transform.SetParent(over.dialog.transform);
	}
}
