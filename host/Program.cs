/*
 * Drives the game from text commands: Main loads a scene, then passes each console line to Do
 * until input ends or quit returns false. Commands set Input fields, Selectable.pressed flags or
 * UI values, advance frames through Step and Run, and put back the input they set. The show and
 * scene commands print the Text contents and the active root objects.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	const string Usage = "commands: click NAME | hold NAME SECONDS | type NAME TEXT | slide NAME VALUE | touch X Y DX DY SECONDS | mouse X Y | wait SECONDS | show | scene | drop | quit";

	public static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "MainMenu");
		for (string line; (line = Console.ReadLine()) != null && Do(line);) { }
	}

	public static void Load(string scene)
	{
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	public static bool Do(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "", last = w.LastOrDefault();
		// head drops the final word so that names may hold spaces: "hold Start Game 1.5" gives
		// rest "Start Game 1.5", head "Start Game" and last "1.5".
		string head = w.Length > 2 ? rest.Substring(0, rest.LastIndexOf(' ')).Trim() : rest;
		try
		{
			switch (w.FirstOrDefault())
			{
				case "click": Press(rest, 0); break;
				case "hold": Press(head, F(last)); break;
				case "type": Get<InputField>(w[1]).text = rest.Substring(w[1].Length).Trim(); break;
				case "slide": Get<Slider>(head).value = F(last); break;
				case "touch": Touch(F(w[1]), F(w[2]), F(w[3]), F(w[4]), F(w[5])); break;
				case "mouse":
					Vector3 m = new Vector3(F(w[1]), F(w[2]), 0);
					// The axes carry the move since the last mouse command for one frame and are
					// zeroed after it, so look input is not repeated.
					Input.axes["Mouse X"] = m.x - Input.mousePosition.x;
					Input.axes["Mouse Y"] = m.y - Input.mousePosition.y;
					Input.mousePosition = m;
					Step();
					Input.axes["Mouse X"] = Input.axes["Mouse Y"] = 0;
					break;
				case "wait": Run(F(last)); break;
				case "show":
					foreach (GameObject g in Engine.All()) foreach (Text t in g.GetComponents<Text>()) Console.WriteLine(Path(g.transform) + ": " + t.text);
					break;
				case "scene":
					foreach (GameObject g in Engine.Roots.ToList().Where(g => g.activeInHierarchy)) Console.WriteLine(g.name + " [" + g.tag + "] " + g.transform.position);
					break;
				case "drop": PhotonNetwork.Disconnect(); Step(); break;
				case "quit": return false;
				case null: break;
				default: Console.WriteLine(Usage); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine(Usage); }
		catch (Exception e) when (e is NullReferenceException || e is InvalidOperationException) { Console.WriteLine("nothing active for: " + line.Trim()); }
		return true;
	}

	static void Step()
	{
		GameObject first = Engine.Roots.FirstOrDefault();
		Engine.Step();
		// A first root that vanished during the frame is taken as a scene change, and two more
		// frames run so the new scene's objects get going before the next command.
		if (first is GameObject && !Engine.Roots.Contains(first)) Run(Time.deltaTime * 2);
	}

	public static void Run(float seconds)
	{
		// The 1e-4 margin stops rounding from adding a frame: at a deltaTime of 0.02, wait 0.1
		// runs five frames, and zero or less runs none.
		for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime) Step();
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	static T Get<T>(string name) where T : Selectable => Engine.All().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(s => s != null);

	static void Press(string name, float seconds)
	{
		// Matches the object's own name or the text of a direct child's Text, as B in Scenes
		// labels buttons; no match makes First throw InvalidOperationException, which Do reports.
		GameObject g = Engine.All().First(o => o.GetComponent<Selectable>() != null && (o.name == name || o.transform.Cast<Transform>().Any(c => c.GetComponent<Text>()?.text == name)));
		Selectable[] s = g.GetComponents<Selectable>();
		foreach (Selectable x in s) x.pressed = true;
		Run(Math.Max(seconds, Time.deltaTime));
		foreach (Selectable x in s) x.pressed = false;
		if (g.activeInHierarchy) foreach (Button b in s.OfType<Button>()) b.onClick.Invoke();
		Input.mouseButtonUp = true;
		Step();
		Input.mouseButtonUp = false;
	}

	static void Touch(float x, float y, float dx, float dy, float seconds)
	{
		// n frames move the touch from (x, y) to (x+dx, y+dy): with 0.1 s at a deltaTime of 0.02,
		// n = 5 and k steps through 0, .25, .5, .75 and 1.
		int n = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
		for (int i = 0; i < n; i++)
		{
			float k = n > 1 ? (float)i / (n - 1) : 1;
			Input.touches = new[] { new UnityEngine.Touch { position = new Vector2(x + dx * k, y + dy * k) } };
			Step();
		}
		Input.touches = new UnityEngine.Touch[0];
		Step();
	}
}
