// The host's scenes, built in code: only the objects and references the scripts they start look up.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// Unity's "Ignore Raycast" layer: the trigger volumes that sight, shots and use pass through, as a level puts them.
	const int IgnoreRaycast = 2;

	public static void RegisterAll()
	{
		EngineHost.RegisterScene("LogoScreen", Logo);
		EngineHost.RegisterScene("Main Menu", MainMenuScene);
		EngineHost.RegisterScene("Old Main Menu", OldMainMenu);
		foreach (string level in MenuLevels)
			EngineHost.RegisterScene(level, () => Level(level));
		EngineHost.RegisterScene("Arena", Arena);
	}

	// A UI button click: calls Method on the first active object holding component Type.
	public static void Click(string handler, string arg)
	{
		string[] parts = handler.Split('.');
		foreach (GameObject go in EngineHost.AllObjects.ToList())
		{
			Component c = go.activeInHierarchy ? go.GetComponent(parts[0]) : null;
			if (c == null)
				continue;
			MethodInfo m = c.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			ParameterInfo[] ps = m.GetParameters();
			EngineHost.InvokeScript(m, c, ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) });
			return;
		}
		EngineHost.Output?.Invoke("[host] nothing holds " + parts[0]);
	}

	public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	static void Logo()
	{
		GameObject logo = Obj("Logo");
		LogoScreen screen = logo.AddComponent<LogoScreen>();
		screen.sound = logo.AddComponent<AudioSource>();
	}
}
