// The host's scenes, built in code: only the objects and references the scripts they start look up.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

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
		Component c = EngineHost.AllObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(parts[0])).FirstOrDefault(h => h != null);
		if (c == null)
			EngineHost.Output?.Invoke("[host] nothing holds " + parts[0]);
		else
			Call(c, parts.Last(), arg);
	}

	// Calls a handler on a component, with the argument as the type it takes, if it takes one.
	static void Call(Component c, string method, string arg)
	{
		MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		ParameterInfo[] ps = m == null ? null : m.GetParameters();
		if (m == null || (ps.Length > 0 && arg == null))
			EngineHost.Output?.Invoke("[host] no " + (m == null ? "handler " : "argument for ") + c.GetType().Name + "." + method);
		else
			EngineHost.InvokeScript(m, c, ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) });
	}

	// The menu canvas's sliders and toggles as its inspector wires them: each one's On Value Changed calls a handler on
	// MainMenuControl ("widget:Handler" or "widget:Handler:ARG"), the toggles of a line in one toggle group; SetTexRes and
	// SetAA set their line's other toggles and take each call as that option chosen, so only a toggle coming on calls them.
	static readonly string[] MenuWidgets = {
		"fovSlider:SetFOV", "sensSlider:SetSensitivity", "masterSlider:SetMasterVol", "musicSlider:SetMusicVol", "fxSlider:SetFxVol",
		"ambientSlider:SetAmbientVol", "primRSlider:SetPrimR", "primGSlider:SetPrimG", "primBSlider:SetPrimB",
		"secRSlider:SetSecR", "secGSlider:SetSecG", "secBSlider:SetSecB",
		"crouchToggle:CrouchToggle crouchHold:CrouchHold", "sneakToggle:SneakToggle sneakHold:SneakHold",
		"themeClassic:ThemeClasic themeBlack:ThemeBlack", "storyOn:StoryOn storyOff:StoryOff", "invertOn:InvertOn invertOff:InvertOff",
		"texHigh:SetTexRes:0 texMed:SetTexRes:1 texLow:SetTexRes:2", "aa8:SetAA:8 aa4:SetAA:4 aa2:SetAA:2 aaOff:SetAA:0",
		"anisoOn:SetAniso:1 anisoOff:SetAniso:0", "vsyncOn:SetVsync:1 vsyncOff:SetVsync:0", "lightsOn:SetLights:1 lightsOff:SetLights:0",
		"shadowsOn:SetShadows:1 shadowsOff:SetShadows:0", "bloomOn:SetBloom:1 bloomOff:SetBloom:0", "chromOn:SetChrom:1 chromOff:SetChrom:0",
		"vignetteOn:SetVignette:1 vignetteOff:SetVignette:0", "dofOn:SetDof:1 dofOff:SetDof:0",
		"useCustomColor:ToggleCustomColor usePresetColor:TogglePresetColor", "Mute:ToggleMute UnMute:ToggleUnMute",
		"EasyToggle:ToggleDifficulty:1 NormalToggle:ToggleDifficulty:2 HardToggle:ToggleDifficulty:3",
	};

	// The menu's widgets wired per MenuWidgets: an On Value Changed listener each, a line's toggles in one ToggleGroup.
	static void WireMenu(MainMenuControl menu)
	{
		foreach (string line in MenuWidgets)
		{
			ToggleGroup group = null;
			foreach (string[] w in line.Split(' ').Select(widget => widget.Split(':')))
			{
				object widget = typeof(MainMenuControl).GetField(w[0]).GetValue(menu);
				string arg = w.Length > 2 ? w[2] : null;
				if (widget is Slider slider)
					slider.onValueChanged.AddListener(value => Call(menu, w[1], arg));
				else if (widget is Toggle toggle)
				{
					if (line.Contains(' '))
						toggle.group = group ?? (group = toggle.transform.parent.gameObject.AddComponent<ToggleGroup>());
					toggle.onValueChanged.AddListener(on => { if (on || (w[1] != "SetTexRes" && w[1] != "SetAA")) Call(menu, w[1], arg); });
				}
			}
		}
	}

	// A user's drag of the active UI slider of that name to a value.
	public static void Slide(string name, float value)
	{
		Slider slider = Widget<Slider>(name);
		if (slider != null)
			slider.value = value;
	}

	// A user's click on the active UI toggle of that name: it flips (in a group, the one on stays on).
	public static void ClickToggle(string name)
	{
		Toggle toggle = Widget<Toggle>(name);
		if (toggle != null)
			toggle.isOn = !toggle.isOn;
	}

	static T Widget<T>(string name) where T : Component
	{
		T widget = EngineHost.AllObjects.Where(go => go.name == name && go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(w => w != null);
		if (widget == null)
			EngineHost.Output?.Invoke("[host] no " + typeof(T).Name.ToLower() + " \"" + name + "\"");
		return widget;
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
