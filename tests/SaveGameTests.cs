using System.IO;
using UnityEngine;
using Xunit;

public class SaveGameTests : TestScene
{
	[Fact]
	public void FirstStartCreatesFolderAndDefaultConfig()
	{
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		Engine.Step();

		Assert.Equal(DataHome + "\\TestCompany/TestGame/", save.SaveFolderPath);
		Assert.True(Directory.Exists(save.SaveFolderPath + "Savegames"));
		Assert.True(File.Exists(save.SaveFolderPath + "GameConfig.cfg"));
	}
}
