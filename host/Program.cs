// The start: plays Unity's part. Builds the scene named on the command line (LogoScreen by default), then
// runs frames, a line of standard input a frame, printing what the player would see change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

	public static int Main(string[] args)
	{
		EngineHost.Output = Console.WriteLine;
		EngineHost.PrefsPath = "game.prefs";
		Scenes.RegisterAll();
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "LogoScreen");
		string line;
		while (EngineHost.MissingScene == null && (line = Console.ReadLine()) != null)
			Feed(line);
		if (EngineHost.MissingScene == null)
			Wait(10f);
		if (EngineHost.MissingScene != null)
			Console.WriteLine("[host] no scene named \"" + EngineHost.MissingScene + "\": stopping");
		return 0;
	}

	// One line of input: keys held for a frame, a wait, or a click.
	public static void Feed(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "wait")
		{
			Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words.Length >= 2 && words[0] == "click")
		{
			Scenes.Click(words[1], words.Length > 2 ? words[2] : null);
			Frame();
			return;
		}
		var keys = new List<KeyCode>();
		foreach (string w in words)
		{
			int eq = w.IndexOf('=');
			if (eq > 0)
				EngineHost.SetAxis(w.Substring(0, eq).Replace('_', ' '), float.Parse(w.Substring(eq + 1), CultureInfo.InvariantCulture));
			else
				keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), w, true));
		}
		EngineHost.Hold(keys.ToArray());
		Frame();
	}

	static void Wait(float seconds)
	{
		EngineHost.Hold();
		for (float t = 0; t < seconds && EngineHost.MissingScene == null; t += EngineHost.FrameTime)
			Frame();
	}

	static void Frame()
	{
		EngineHost.Step();
		foreach (GameObject go in EngineHost.AllObjects.ToList())
		{
			Text text = go.GetComponent<Text>();
			string was;
			if (text != null && go.activeInHierarchy && (!shown.TryGetValue(text, out was) || was != text.text))
			{
				shown[text] = text.text;
				if (!string.IsNullOrEmpty(text.text))
					Console.WriteLine("[" + text.name + "] " + text.text);
			}
		}
	}
}
