// The start: plays Unity's part. Builds the scene named on the command line (LogoScreen by default), then
// runs frames, a line of standard input a frame, printing what the player would see change; writes the prefs at the end.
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
		// The application ends: Unity writes the prefs.
		PlayerPrefs.Save();
		return 0;
	}

	// One line of input: keys held for a frame, a wait, or a click (a UI button, slider, toggle, IMGUI button or slider: no key held).
	public static void Feed(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "wait")
		{
			Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words.Length >= 2 && new[] { "click", "gui", "slide", "toggle" }.Contains(words[0]))
		{
			EngineHost.Hold();
			if (words[0] == "click")
				Scenes.Click(words[1], words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : null);
			else if (words[0] == "gui" && line.Contains('='))
				EngineHost.DragGuiSlider(line.Remove(line.IndexOf('=')).Trim().Substring(4).Trim(), Floats(line.Substring(line.IndexOf('=') + 1))[0]);
			else if (words[0] == "gui")
				EngineHost.PressGuiButton(line.Trim().Substring(4).Trim());
			else if (words[0] == "slide" && words.Length < 3)
				EngineHost.Output?.Invoke("[host] no value to slide \"" + words[1] + "\" to");
			else if (words[0] == "slide")
				Scenes.Slide(words[1], Floats(words[2])[0]);
			else
				Scenes.ClickToggle(words[1]);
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
				EngineHost.SetAxis(w.Substring(0, eq).Replace('_', ' '), Floats(w.Substring(eq + 1))[0]);
			else
				keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), w, true));
		}
		EngineHost.Hold(keys.ToArray());
		Frame();
	}

	// SteamVR controllers (R right, L left): `R:Trigger`, `R:Grip` held this line, `R:Pad=x,y` the thumb on the touchpad;
	// `R:At=x,y,z` and `R:Aim=x,y,z` the pose the device reports from now on: the controller at a point, pointed at a point.
	static void Controllers(string[] words)
	{
		foreach (char side in "RL")
		{
			int index = side == 'R' ? Scenes.RightHand : Scenes.LeftHand;
			var device = SteamVR_Controller.Input(index);
			string pad = words.FirstOrDefault(w => w.StartsWith(side + ":Pad="));
			string at = words.FirstOrDefault(w => w.StartsWith(side + ":At="));
			string aim = words.FirstOrDefault(w => w.StartsWith(side + ":Aim="));
			device.SetPress(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger, words.Contains(side + ":Trigger"));
			device.SetPress(Valve.VR.EVRButtonId.k_EButton_Grip, words.Contains(side + ":Grip"));
			device.SetTouch(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad, pad != null);
			if (pad != null)
			{
				float[] xy = Floats(pad.Substring(6));
				device.SetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad, new Vector2(xy[0], xy[1]));
			}
			if (at != null || aim != null)
			{
				SteamVR_TrackedObject hand = EngineHost.AllObjects.Select(go => go.GetComponent<SteamVR_TrackedObject>()).FirstOrDefault(t => t != null && (int)t.index == index);
				if (hand == null)
				{
					EngineHost.Output?.Invoke("[host] no tracked controller " + side);
					continue;
				}
				Vector3 p = at != null ? Point(at.Substring(5)) : hand.transform.localPosition;
				device.SetPose(p, aim != null ? Quaternion.LookRotation(Point(aim.Substring(6)) - p) : hand.transform.localRotation);
			}
		}
	}

	static float[] Floats(string text)
	{
		return text.Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
	}

	static Vector3 Point(string text)
	{
		float[] xyz = Floats(text);
		return new Vector3(xyz[0], xyz[1], xyz[2]);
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
