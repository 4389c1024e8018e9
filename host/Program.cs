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

	// One line of input: keys held for a frame, a wait, a click, or an IMGUI button pressed by its label.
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
		if (words.Length >= 2 && words[0] == "gui")
		{
			EngineHost.PressGuiButton(line.Trim().Substring(4).Trim());
			Frame();
			return;
		}
		var keys = new List<KeyCode>();
		Controllers(words);
		foreach (string w in words)
		{
			int eq = w.IndexOf('=');
			if (w.Contains(':'))
				continue;
			if (eq > 0)
				EngineHost.SetAxis(w.Substring(0, eq).Replace('_', ' '), float.Parse(w.Substring(eq + 1), CultureInfo.InvariantCulture));
			else
				keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), w, true));
		}
		EngineHost.Hold(keys.ToArray());
		Frame();
	}

	// SteamVR controllers (R right, L left): `R:Trigger`, `R:Grip` held this line, `R:Pad=x,y` the thumb on the touchpad.
	static void Controllers(string[] words)
	{
		foreach (char side in "RL")
		{
			var device = SteamVR_Controller.Input(side == 'R' ? Scenes.RightHand : Scenes.LeftHand);
			string pad = words.FirstOrDefault(w => w.StartsWith(side + ":Pad="));
			device.SetPress(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger, words.Contains(side + ":Trigger"));
			device.SetPress(Valve.VR.EVRButtonId.k_EButton_Grip, words.Contains(side + ":Grip"));
			device.SetTouch(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad, pad != null);
			if (pad != null)
			{
				string[] xy = pad.Substring(6).Split(',');
				device.SetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad, new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
			}
		}
	}

	static void Wait(float seconds)
	{
		EngineHost.Hold();
		Controllers(new string[0]);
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
