/*
 * Runs the game's entry point three times on scripted action files and checks the text it prints:
 * a new game that ends with the player dead and a save file on disk, a load that resumes at the
 * saved checkpoint, and a scenario where a totem at a switch opens a door. Console output goes to
 * one buffer for all three runs, so later assertions search text from the earlier runs too.
 */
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
	public void NewGameSavesAtSecondCheckpointLoadGameContinuesThereAndTotemAtSwitchOpensDoor()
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
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal(new Vector3(0f, 0f, 7.5f), GameObject.FindWithTag("Player").transform.position);

			Engine.Reset();
			Program.Main(new[] { ActionsFile("door.txt") });
			Assert.Contains("hp 100 Normal | prompt SwitchPrompt | Totem following | timeScale", output.ToString());
			Assert.Contains("[seconds 2] level 1 Level | player (0.00, 0.00, 8.06) hp 100 Normal | Totem following | DoorSwitch Activado, Door Cerrada |", output.ToString());
			Assert.Contains("[seconds 4] level 1 Level | player (0.00, 0.00, 8.06) hp 100 Normal | Totem following | DoorSwitch Activado, Door Abrir (sound) |", output.ToString());
			Assert.Contains("[seconds 3] level 1 Level | player (0.00, 0.00, 8.06) hp 100 Normal | Totem following | DoorSwitch Desactivado, Door Abierta |", output.ToString());
		}
		finally
		{
			// Restoring the original writer in finally keeps the redirect from outliving the test,
			// even when an assertion throws.
			Console.SetOut(console);
		}
	}
}
