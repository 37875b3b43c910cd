using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : TestScene
{
	private static string ActionsFile(string name)
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "example", name);
	}

	[Fact]
	public void NewGameSavesAtSecondCheckpointAndLoadGameContinuesThere()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Program.Main(new[] { ActionsFile("newgame.txt") });
			Assert.Contains("bt_LoadGame is disabled", output.ToString());
			Assert.Contains("hp 0 Dead | timeScale 1 | menus: DeadMenu", output.ToString());
			Assert.True(File.Exists(DataHome + "\\" + Scenes.Company + "/" + Scenes.Product + "/Savegames/Jugador1.svg"));

			Engine.Reset();
			Program.Main(new[] { ActionsFile("loadgame.txt") });
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new Vector3(0f, 0f, 7.5f), GameObject.FindWithTag("Player").transform.position);
	}
}
