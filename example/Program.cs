// The host's part: builds the named scene, runs frames and takes typed commands (design.md).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		// With no argument the "AppScene" builder runs; Scenes registers that same builder as
		// "AR_Animals".
		Engine.LoadScene(args.Length > 0 ? args[0] : "AppScene");
		Engine.Frames(1);
		Run(Console.In, Console.Out);
		return 0;
	}

	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		// QuitRequested is checked before each read, so a quit raised during a command stops the
		// loop before another line is consumed.
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and "#" lines are skipped without an echo; every other line is echoed
			// with "> " before it runs.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			output.WriteLine("> " + line);
			if (!Command(line, output)) break;
		}
	}

	// One command of design.md; false ends the run.
	public static bool Command(string line, TextWriter output)
	{
		// Splits into at most two parts: "send Door Open now" gives "send" and "Door Open now",
		// and a single word leaves rest empty.
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "frames": Engine.Frames(int.Parse(rest)); break;
			// Parsed with the invariant culture, so "0.5" reads the same on any system locale.
			case "wait": Engine.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "click": GUIHost.QueueClick(rest); Engine.Frames(1); break;
			case "type": GUIHost.QueueType(rest); break;
			case "key": Engine.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); Engine.Frames(2); break;
			case "send":
				// The parts are the object name, the message, and one argument that may contain
				// spaces. "Door Open now please" sends Open with "now please".
				string[] parts = rest.Split(' ', 3);
				GameObject target = GameObject.Find(parts[0]);
				if (target == null) { output.WriteLine("no object " + parts[0]); break; }
				if (parts.Length > 2) target.SendMessage(parts[1], parts[2]);
				else target.SendMessage(parts[1]);
				Engine.Frames(1);
				break;
			case "point": Engine.PointAt(GameObject.Find(rest)); Engine.Frames(1); break;
			case "tap": Engine.Tap(); Engine.Frames(2); break;
			case "answer":
				if (!NativePopups.Answer(int.Parse(rest))) output.WriteLine("no popup open");
				Engine.Frames(1);
				break;
			case "screen":
				foreach (string control in GUIHost.LastPass) output.WriteLine("  " + control);
				foreach (GameObject root in Engine.Roots)
				{
					if (root.activeSelf && root.name.EndsWith("Canvas")) output.WriteLine("  canvas " + root.name);
				}
				break;
			case "show":
				// show looks objects up through Engine.Find, while send and point use
				// GameObject.Find.
				GameObject go = Engine.Find(rest);
				output.WriteLine(go == null ? "no object " + rest : Engine.Describe(go));
				break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + words[0]); break;
		}
		return true;
	}
}
