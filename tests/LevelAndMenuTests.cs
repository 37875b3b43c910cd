using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelAndMenuTests : TestScene
{
	private const float Dt = 0.02f;

	private static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += Dt) Engine.Step(Dt);
	}

	/// <summary>The example level as its start builds it; returns the player.</summary>
	private static TomasController Level()
	{
		Application.productName = Scenes.Product;
		Application.companyName = Scenes.Company;
		Scenes.Level();
		Run(0.2f);
		return GameObject.FindWithTag("Player").GetComponent<TomasController>();
	}

	private static T Trigger<T>(string name, float z) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(0f, 0f, z);
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(12f, 4f, 1f);
		b.isTrigger = true;
		return go.AddComponent<T>();
	}

	private static void Walk(Component player, float z)
	{
		player.transform.position = new Vector3(0f, 0f, z);
		Run(0.1f);
	}

	private static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step(Dt);
		Input.SetKey(key, false);
	}

	private static void Click(string button)
	{
		GameObject.Find(button).SendMessage("OnClick");
		Engine.Step(Dt);
	}

	private static GUIManagerGeneral Gui { get { return (GUIManagerGeneral)Singleton<IManagerFactory>.Instance.GuiManager; } }
	private static ILevelManager Lm { get { return Singleton<IManagerFactory>.Instance.LevelManager; } }

	private static int Clones(string name)
	{
		return System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), g => g.name == name + "(Clone)").Length;
	}

	private static void Section()
	{
		GameObject root = new GameObject("Level 0x");
		GameObject remover = new GameObject("Level Remover 0x");
		remover.transform.SetParent(root.transform, false);
		remover.AddComponent<LevelRemover>();
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	[InlineData(false, false)]
	public void LevelLoaderLoadsItsLevelOnEnteringAndSetsUpTheRemovers(bool additive, bool async)
	{
		Application.RegisterScene("Level", Scenes.Level);
		Application.RegisterScene("Section", Section);
		LevelStarter.EnableInstancer = true;
		TomasController tomas = Level();
		LevelLoader loader = Trigger<LevelLoader>("Loader", 3f);
		loader.LoadAdditive = additive;
		loader.LoadAsync = async;
		loader.CurrentLevel = new GameObject("Level 01").transform;
		loader.NextLevelRemover = new GameObject("Remover").AddComponent<LevelRemover>();
		Walk(tomas, 3f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Level 0x"));
		Assert.Equal(additive, loader != null && tomas != null);
		if (!additive) return;

		Run(2f);
		Transform section = GameObject.Find("Level 0x").transform;
		Assert.Same(section, loader.NextLevelRemover.TransformToDelete);
		Assert.Same(loader.CurrentLevel, section.GetComponentInChildren<LevelRemover>().TransformToDelete);
		Walk(tomas, 1.5f);
		Walk(tomas, 3f);
		Assert.Equal(2, Object.FindObjectsOfType<LevelRemover>().Length);
	}

	[Fact]
	public void LevelRemoverDestroysItsLevelAndMakesItsCheckpointCurrent()
	{
		LevelStarter.EnableInstancer = false;
		TomasController tomas = Level();
		Transform cp2 = GameObject.Find("CheckPoint2").transform;
		cp2.GetComponent<PlayerCheckpoint>().CurrentLevelIndex = 2;
		GameObject infoGo = new GameObject("LevelSetup");
		infoGo.SetActive(false);
		LevelInfo info = infoGo.AddComponent<LevelInfo>();
		info.FirstLevelCheckpoint = cp2;
		info.CheckPoints = new[] { cp2 };
		infoGo.SetActive(true);
		LevelRemover remover = Trigger<LevelRemover>("Remover", 3f);
		remover.TransformToDelete = new GameObject("Level 00").transform;
		remover.LevelInfo = info;

		Walk(tomas, 3f);
		Assert.NotNull(GameObject.Find("Level 00"));
		Walk(tomas, 1.5f);
		remover.PlayerCheckPoint = cp2;
		Walk(tomas, 3f);
		Assert.Null(GameObject.Find("Level 00"));
		Assert.Same(cp2, Lm.LastCheckpoint);
		Assert.Same(cp2, Lm.FirstLevelCheckpoint);
		Assert.Equal(2, Lm.CurrentLevelIndex);
		Assert.Equal(2, Lm.GetLevelIndexFromSettings());
	}

	[Fact]
	public void LevelStarterSpawnsItsPrefabsOnceUnlessRestoredAndSceneLoadingSpins()
	{
		LevelStarter.EnableInstancer = true;
		Level();
		GameObject crate = new GameObject("Crate");
		GameObject holder = new GameObject("Starters");
		holder.SetActive(false);
		LevelInfo info = holder.AddComponent<LevelInfo>();
		info.FirstLevelCheckpoint = new GameObject("First").transform;
		info.CheckPoints = new[] { info.FirstLevelCheckpoint };
		foreach (bool restore in new[] { false, false, true, false })
		{
			LevelStarter s = holder.AddComponent<LevelStarter>();
			s.Prefabs = new[] { crate };
			s.RestoreInstancer = restore;
		}
		holder.GetComponent<LevelStarter>().CurrentLevelInfo = info;
		SceneLoading spinner = holder.AddComponent<SceneLoading>();
		spinner.Obj = crate.transform;
		spinner.Speed = 90f;
		holder.SetActive(true);
		Assert.Equal(3, Clones("Crate"));
		Assert.Same(info.FirstLevelCheckpoint, Lm.LastCheckpoint);
		Engine.Run(50, Dt);
		Assert.Equal(90f, crate.transform.eulerAngles.z, 1);
	}
}
