/*
 * The start of the game outside the engine: does the engine's part only. It registers the two
 * scenes built in Scenes.cs, loads scene 0 and runs frames from host actions, one per line, read
 * from the file given as first argument or from stdin, printing one status line after each:
 * the player, a prompt that is up, a totem that follows, a used switch and its door, the time
 * scale and the menus.
 * The savegame folder is the local application data folder: set XDG_DATA_HOME to choose it.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	private const float Dt = 0.02f;

	public static void Main(string[] args)
	{
		Application.productName = Scenes.Product;
		Application.companyName = Scenes.Company;
		Application.RegisterScene("StartMenu", Scenes.StartMenu);
		Application.RegisterScene("Level", Scenes.Level);
		Application.LoadLevel(0);
		Engine.Step(Dt);
		Status("start");
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
		{
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) continue;
			switch (a[0])
			{
				case "click": Click(a[1]); Engine.Step(Dt); break;
				case "axis": Input.SetAxis(a[1], float.Parse(a[2])); Engine.Step(Dt); break;
				case "button": Input.SetButton(a[1], true); Engine.Step(Dt); Input.SetButton(a[1], false); break;
				case "key": Input.SetKey(Enum.Parse<KeyCode>(a[1]), true); Engine.Step(Dt); Input.SetKey(Enum.Parse<KeyCode>(a[1]), false); break;
				case "frames": Engine.Run(int.Parse(a[1]), Dt); break;
				case "seconds": Engine.Run((int)Math.Round(float.Parse(a[1]) / Dt), Dt); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown action: " + line); continue;
			}
			Status(line.Trim());
		}
	}

	/// <summary>
	/// Sends OnClick, as NGUI does, to the shown button named so or whose onClick calls that method.
	/// </summary>
	private static void Click(string name)
	{
		foreach (UIButton b in UnityEngine.Object.FindObjectsOfType<UIButton>())
			if (b.name == name || b.onClick.Exists(d => d.methodName == name))
			{
				if (!b.isEnabled) Console.WriteLine(b.name + " is disabled");
				b.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return;
			}
		Console.WriteLine("no shown button for " + name);
	}

	/// <summary>The short name of the state an animator's base layer is in.</summary>
	private static string State(Animator a)
	{
		AnimatorStateInfo info = a.GetCurrentAnimatorStateInfo(0);
		AnimatorState s = a.runtimeAnimatorController.states.Find(st => info.IsName(st.name));
		return s == null ? "?" : s.name.Substring(s.name.LastIndexOf('.') + 1);
	}

	private static void Status(string action)
	{
		string s = "[" + action + "] level " + Application.loadedLevel + " " + Application.loadedLevelName;
		GameObject p = GameObject.FindWithTag("Player");
		PlayerCharacter pc = p != null ? p.GetComponent<PlayerCharacter>() : null;
		if (pc != null) s += " | player " + p.transform.position + " hp " + pc.CurrentHitPoints + " " + pc.CurrentState;
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (l.transform.parent != null && l.transform.parent.name == "UI Root") s += " | prompt " + l.name.Replace("(Clone)", "");
		foreach (TotemActivator t in UnityEngine.Object.FindObjectsOfType<TotemActivator>())
			if (t.IsActive()) s += " | " + t.name + " following";
		foreach (DoorSwitchLogic d in UnityEngine.Object.FindObjectsOfType<DoorSwitchLogic>())
			if (d.IsActive) s += " | " + d.name + " " + State(d.SwitchAnim) + ", " + d.DoorAnimator.name + " " + State(d.DoorAnimator)
				+ (d.DoorAnimator.GetComponent<DoorLogic>().DoorAudio.isPlaying ? " (sound)" : "");
		s += " | timeScale " + Time.timeScale + " | menus:";
		foreach (TweenScale t in UnityEngine.Object.FindObjectsOfType<TweenScale>()) s += " " + t.name;
		Console.WriteLine(s);
	}
}
