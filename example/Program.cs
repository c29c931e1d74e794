// The start: builds the levels, loads level 0 and runs the frames that the commands on standard
// input ask for, feeding the keyboard and the mouse.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string server = "http://127.0.0.1:8080/herbarium/";
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--server") server = args[i + 1].EndsWith("/") ? args[i + 1] : args[i + 1] + "/";
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else { Console.Error.WriteLine("usage: Example [--server URL] [--seed N]"); return 2; }
		}
		Start(server, seed);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string answer = Run(line.Trim());
			if (answer == null) break;
			if (answer.Length > 0) Console.WriteLine(answer);
		}
		if (Host.QuitRequested) Console.WriteLine("the game quit");
		return 0;
	}

	// Level 0 from a clean world; its first frame runs, in which the terrain is displaced and the
	// level loads once more.
	public static void Start(string server, int seed)
	{
		Host.Begin(seed);
		Levels.Register(server);
		Host.LoadLevel(0);
		Host.Frame();
	}

	// One command; returns what to print, or null to stop.
	public static string Run(string line)
	{
		string[] words = Split(line);
		if (words.Length == 0) return "";
		float F(int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
		switch (words[0])
		{
			case "quit": return null;
			case "wait": Host.Run(F(1)); return "";
			case "press": Host.Press(words[1]); Host.Frame(); return "";
			case "hold": Host.Hold(words[1]); return "";
			case "release": Host.Release(words[1]); return "";
			case "mouse": Host.Mouse(F(1), F(2)); return "";
			case "load": Application.LoadLevel(int.Parse(words[1])); Host.Frame(); return "";
			case "show": return Show(Find(words[1]), words[1]);
			case "send":
				GameObject target = Find(words[1]);
				if (target == null) return "no object named " + words[1];
				object arg = null;
				if (words.Length > 3) arg = float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : (object)Find(words[3])?.transform;
				target.SendMessage(words[2], arg);
				return "";
			default: return "unknown command: " + line;
		}
	}

	// Words split on spaces; a name with spaces goes in double quotes.
	static string[] Split(string line)
	{
		return System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
	}

	// An active object by name, else an object that the level was built with (inactive ones too).
	static GameObject Find(string name) { return GameObject.Find(name) ?? Levels.Named(name); }

	// The stand-in for looking at the screen: the object's state and its components' public fields.
	public static string Show(GameObject g, string name)
	{
		if (g == null) return "no object named " + name;
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		text.Append(g.name + ": " + (g.activeInHierarchy ? "active" : "inactive") + " position=" + g.transform.position + " layer=" + g.layer + " tag=" + g.tag);
		text.Append("\n  children=" + Value(g.transform.Cast<Transform>().Select(t => t.gameObject).ToList()));
		foreach (Component c in g.GetComponents<Component>())
		{
			text.Append("\n  " + c.GetType().Name + ":");
			if (c is MonoBehaviour mb)
			{
				text.Append(" enabled=" + mb.enabled);
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
					text.Append(" " + (f.IsStatic ? "static " : "") + f.Name + "=" + Value(f.GetValue(f.IsStatic ? null : c)));
			}
			else text.Append(" " + c);
		}
		return text.ToString();
	}

	static string Value(object v)
	{
		if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
		if (v is UnityEngine.Object o) return o ? (o is Material ? o.ToString() : o.name) : "none";
		if (v is string s) return "\"" + s + "\"";
		if (v is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Value)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
