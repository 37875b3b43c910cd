using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and a temporary local application data folder for each test.
/// </summary>
public abstract class TestScene : IDisposable
{
	protected readonly string DataHome;

	protected TestScene()
	{
		Engine.Reset();
		DataHome = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataHome);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
	}

	protected const float Dt = 0.02f;

	protected static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += Dt) Engine.Step(Dt);
	}

	protected static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>A player tagged Player with a CharacterController, to walk into triggers.</summary>
	protected static GameObject Walker(Vector3 pos)
	{
		GameObject p = new GameObject("Player");
		p.tag = "Player";
		p.transform.position = pos;
		p.AddComponent<CharacterController>();
		return p;
	}

	/// <summary>The example's start menu and level scenes, with the level again as level 2.</summary>
	protected static void RegisterScenes()
	{
		Application.RegisterScene("StartMenu", Scenes.StartMenu);
		Application.RegisterScene("Level", Scenes.Level);
		Application.RegisterScene("Level2", Scenes.Level);
	}

	protected static void LoadScene(int index)
	{
		RegisterScenes();
		Application.LoadLevel(index);
		Engine.Step(Dt);
	}

	protected static void Click(string button)
	{
		GameObject.Find(button).SendMessage("OnClick");
		Engine.Step(Dt);
	}

	protected static List<string> CaptureLog()
	{
		List<string> log = new List<string>();
		Application.logMessageReceived += (text, stack, type) => log.Add(text);
		return log;
	}

	/// <summary>The example level as its start builds it; returns the player.</summary>
	protected static TomasController Level()
	{
		Application.productName = Scenes.Product;
		Application.companyName = Scenes.Company;
		Scenes.Level();
		Run(0.2f);
		return GameObject.FindWithTag("Player").GetComponent<TomasController>();
	}

	/// <summary>
	/// The manager object as the start menu scene holds it: environment, factory and savegame manager.
	/// </summary>
	protected SaveGameManager AddManagers(GameObject go)
	{
		IEnvironment env = go.AddComponent<IEnvironment>();
		env.companyName = "TestCompany";
		env.productName = "TestGame";
		go.AddComponent<ManagerFactoryGeneral>().Environment = env;
		return go.AddComponent<SaveGameManager>();
	}

	public void Dispose()
	{
		Engine.Reset();
		// The game appends "\<company>/<product>/" to the folder as on Windows, which makes a sibling folder here.
		foreach (string dir in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(DataHome) + "*"))
			Directory.Delete(dir, true);
	}
}
