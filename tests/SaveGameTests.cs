/*
 * Checks the savegame manager and the game code that calls it: folder and config creation in the
 * per-test data folder, user profiles, savegame naming, and plain or serialized files. It also
 * covers the start menu buttons, checkpoints that save and restore level objects, and death and
 * respawn. Settings are built with Section, which adds one named key/value section and returns the
 * same object, so sections can be chained. Scene tests load the registered example scenes through
 * LoadScene and read objects back by name with Find.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveGameTests : TestScene
{
	/// <summary>
	/// keyValues alternates key, value, key, value; each pair is added to a new section under the
	/// given name.
	/// </summary>
	private static FileSettings Section(FileSettings settings, string name, params string[] keyValues)
	{
		NameValueCollection nvc = new NameValueCollection();
		// An odd-length list would read one past the end.
		for (int i = 0; i < keyValues.Length; i += 2) nvc.Add(keyValues[i], keyValues[i + 1]);
		settings.Settings.Add(name, nvc);
		return settings;
	}

	/// <summary>
	/// GameObject.Find returns null when no object has that name, so this call then throws.
	/// </summary>
	private static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void FirstStartCreatesFolderAndDefaultConfig()
	{
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		Engine.Step();

		// The folder is the data home, a backslash, then company/product/, and it ends in a slash
		// because file names are appended straight onto it.
		Assert.Equal(DataHome + "\\TestCompany/TestGame/", save.SaveFolderPath);
		Assert.True(Directory.Exists(save.SaveFolderPath + "Savegames"));
		Assert.True(File.Exists(save.SaveFolderPath + "GameConfig.cfg"));
	}

	[Fact]
	public void StartInAnExistingFolderReadsProfilesWithoutFilesAndSaves()
	{
		string folder = DataHome + "\\TestCompany/TestGame/";
		Directory.CreateDirectory(folder);
		// Two profiles are listed, but only Ana has a section, and her LastSavegame is empty.
		File.WriteAllLines(folder + "GameConfig.cfg", new[] { "[Profiles]", "LastProfile=Ana", "PlayerProfile=Ana", "PlayerProfile=Eva", "", "[Ana]", "LastSavegame=" });
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		Engine.Step();
		// A profile listed without its own section comes back with no saved files.
		Assert.Empty(save.GameConfig.GetUserProfile("Eva").SavedFiles);
		Assert.Equal("Ana", save.CurrentProfile);

		// Saving works even though the current profile's last savegame was empty.
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "1"));
		Assert.True(save.IsSavegameCreated());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LaterStartReadsProfilesAndSavegameBackInEitherFormat(bool plainText)
	{
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		// Both the config and the savegame use the same format in each row.
		save.UsePlainTextConfig = save.UsePlainTextSavegame = plainText;
		Engine.Step();
		save.CurrentProfile = "Ana";
		save.SelectSavegameName();
		save.CreateDefaultConfigFile();
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "1"));
		// A file counts as serialized exactly when plain text was off.
		Assert.Equal(!plainText, FileSettings.IsFileSerialized(save.SaveFolderPath + save.GameConfigName));
		Assert.Equal(!plainText, FileSettings.IsFileSerialized(save.SaveFolderPath + save.CurrentSavegame));

		// The new manager is not given the format flags, so it has to read back whichever format
		// was written.
		Engine.Reset();
		save = AddManagers(new GameObject("Managers"));
		Engine.Step();

		Assert.Equal("Ana", save.CurrentProfile);
		// The default profile "Jugador" exists next to Ana after the restart.
		Assert.NotNull(save.GameConfig.GetUserProfile("Jugador"));
		// Ana's savegame keeps the "Jugador1.svg" name.
		Assert.Equal("Savegames/Jugador1.svg", save.GameConfig.GetUserProfile("Ana").LastSavegame);
		Assert.Equal("Savegames/Jugador1.svg", save.CurrentSavegame);
		Assert.Equal("1", save.LoadSavedGameFromFile().Settings["Level"].Get("LevelIndex"));
	}

	/// <summary>
	/// Walks one savegame slot through overwrite, a new number and deletion.
	/// </summary>
	[Fact]
	public void SavegameIsWrittenOverwrittenOrNumberedReadAndDeleted()
	{
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		Engine.Step();
		Assert.False(save.IsSavegameCreated());

		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "1"));
		// true overwrites the current file, so Jugador1 now holds level 2.
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "2"), true);
		Assert.Equal("Savegames/Jugador1.svg", save.CurrentSavegame);
		Assert.Equal("2", save.LoadSavedGameFromFile().Settings["Level"].Get("LevelIndex"));

		// false picks the next number, so the current savegame becomes Jugador2.
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "3"), false);
		Assert.Equal("Savegames/Jugador2.svg", save.CurrentSavegame);
		Assert.True(save.IsSavegameCreated());

		// Only the current file is deleted, and Jugador1 stays on disk.
		save.DeleteCurrentSavegame();
		Assert.False(save.IsSavegameCreated());
		Assert.Null(save.LoadSavedGameFromFile());
		// For a missing file, LoadSavedGameFromFile gives null, while LoadFileSettingsFromFile
		// gives empty settings.
		Assert.Empty(save.LoadFileSettingsFromFile(save.SaveFolderPath + save.CurrentSavegame).Settings);
		Assert.True(File.Exists(save.SaveFolderPath + "Savegames/Jugador1.svg"));
	}

	[Fact]
	public void ProfilesChangeRenameAndReadBackFromTheOldConfigWriter()
	{
		SaveGameManager save = AddManagers(new GameObject("Managers"));
		Engine.Step();
		// The default profile's first save goes to Jugador1.
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "1"));
		save.CurrentProfile = "Ana";
		save.SelectSavegameName();
		// Ana's new save takes the next number, Jugador2.
		save.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "2"), false);
		Assert.Equal("Savegames/Jugador2.svg", save.GameConfig.GetUserProfile("Ana").LastSavegame);

		// Switching profiles loads that profile's last savegame, here level 1.
		save.ChangeProfile("Jugador");
		Assert.Equal("Jugador", save.CurrentProfile);
		Assert.Equal("1", save.CurrentSavegameSettings.Settings["Level"].Get("LevelIndex"));
		// With false, an unknown profile name leaves the current profile unchanged.
		save.ChangeProfile("Nadie", false);
		Assert.Equal("Jugador", save.CurrentProfile);

		// The rename moves Ana's savegame list to Eva and removes Ana.
		save.RenameProfile("Ana", "Eva");
		Assert.Null(save.GameConfig.GetUserProfile("Ana"));
		Assert.Equal("Savegames/Jugador2.svg", save.GameConfig.GetUserProfile("Eva").LastSavegame);

		string config = save.SaveFolderPath + save.GameConfigName;
		// The config is written through SaveToFile on a plain StreamWriter, then read back into an
		// empty config.
		using (StreamWriter writer = new StreamWriter(config)) save.GameConfig.SaveToFile(writer);
		save.GameConfig = new GameConfigFile();
		save.CurrentSavegame = string.Empty;
		// The reload restores the current savegame from the Jugador profile and Eva's file list.
		save.LoadConfigInfo();
		Assert.Equal("Savegames/Jugador1.svg", save.CurrentSavegame);
		Assert.Equal("Savegames/Jugador2.svg", save.GameConfig.GetUserProfile("Eva").SavedFiles.First.Value);
	}

	[Fact]
	public void StartMenuEnablesLoadWithSavegameRejectsBadLevelIndexExitsPlaysCinematicAndStartsNewGame()
	{
		// Scene 0 is the start menu; with no savegame the Load button is off.
		LoadScene(0);
		Engine.Run(15, Dt);
		Assert.False(Object.FindObjectOfType<StartMenuManager>().bt_LoadGame.isEnabled);
		// "x" is not a number, but any savegame turns the Load button on after the scene reloads.
		SaveGameManager.Instance.SaveGameToFile(Section(new FileSettings(), "Level", "LevelIndex", "x"));
		Application.LoadLevel(0);
		Engine.Run(15, Dt);
		Assert.True(Object.FindObjectOfType<StartMenuManager>().bt_LoadGame.isEnabled);
		List<string> log = CaptureLog();

		// Loading the bad index stays in scene 0 and logs the error.
		Click("bt_LoadGame");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("Scene index is not a valid number.", log);

		Click("bt_Exit");
		Assert.True(Application.isQuitRequested);

		StartMenuManager menu = Object.FindObjectOfType<StartMenuManager>();
		// The first call runs before a cinematic screen is attached here. The second runs with a
		// screen whose movie must start playing.
		menu.StartNewGame();
		menu.CinematicScreen = new GameObject("Cinematic");
		menu.CinematicScreen.AddComponent<Renderer>().sharedMaterial = new Material();
		menu.CinematicScreen.AddComponent<AudioSource>();
		CinematicaLogic cinematic = menu.CinematicScreen.AddComponent<CinematicaLogic>();
		cinematic.Movie = new MovieTexture();
		menu.StartNewGame();
		Assert.True(cinematic.Movie.isPlaying);

		// The path is taken before the new game, which loads level 1 and removes this file.
		string file = SaveGameManager.Instance.SaveFolderPath + SaveGameManager.Instance.CurrentSavegame;
		Click("bt_NewGame");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void EnteringCheckpointSavesLevelCheckpointPlayerAndRestoreObjects()
	{
		LoadScene(1);
		GameObject player = GameObject.FindWithTag("Player");
		player.GetComponent<PlayerCharacter>().Score = 200f;
		// Moving the player to z = 6 takes it into the first checkpoint, and the next step saves.
		player.transform.position = new Vector3(0f, 0f, 6f);
		Engine.Step(Dt);

		SaveGameManager save = SaveGameManager.Instance;
		FileSettings file = save.LoadFileSettingsFromFile(save.SaveFolderPath + save.CurrentSavegame);
		Assert.Equal("1", file.Settings["Level"].Get("LevelIndex"));
		Assert.Equal("1", file.Settings["Checkpoint"].Get("LastCheckpoint"));
		// Hit points are saved as 100 and score as 200, written as plain numbers.
		Assert.Equal("100", file.Settings["Checkpoint"].Get("PlayerHitPoints"));
		Assert.Equal("200", file.Settings["Checkpoint"].Get("PlayerScore"));
		// Restore objects get one section each, named by level, checkpoint and index in the list.
		Assert.Equal("False", file.Settings["Level1_CheckPoint1_GameObject_Index0"].Get("Active"));
		Assert.Equal("False", file.Settings["Level1_CheckPoint1_GameObject_Index1"].Get("Opened"));

		// The second checkpoint turns on only after about 2.2 s (110 frames).
		PlayerCheckpoint point = Find<PlayerCheckpoint>("CheckPoint2");
		Assert.False(point.EnablePoint);
		Engine.Run(110, Dt);
		Assert.True(point.EnablePoint);
	}

	/// <summary>
	/// Index "1" exists, so the player is placed at z = 7.5 with the saved 60 HP. Index "5" does
	/// not, so the last checkpoint at z = 1.5 is used and the HP is 100.
	/// </summary>
	[Theory]
	[InlineData("1", 7.5f, 60f)]
	[InlineData("5", 1.5f, 100f)]
	public void LoadSettingsPlacesPlayerAtSavedIndexOrFallsBackToLastCheckpoint(string index, float z, float hitPoints)
	{
		LoadScene(1);
		ILevelManager level = Singleton<ILevelManager>.Instance;
		level.LastCheckpoint = level.CheckPoints[0];
		// The saved score is 0 in both rows.
		level.LoadSettings(Section(new FileSettings(), "Checkpoint", "LastCheckpoint", index, "PlayerHitPoints", "60", "PlayerScore", "0"));

		GameObject player = GameObject.FindWithTag("Player");
		// Positions are compared to three decimal places.
		Assert.Equal(z, player.transform.position.z, 3);
		Assert.Equal(hitPoints, player.GetComponent<PlayerCharacter>().CurrentHitPoints);
	}

	/// <summary>
	/// An unreadable level index in the savegame still restarts scene 1, and the error is logged.
	/// </summary>
	[Fact]
	public void ReiniciarWithUnreadableSavedLevelIndexRestartsLevelOne()
	{
		LoadScene(1);
		// The bad level section and the checkpoint section are chained into one settings object.
		FileSettings bad = Section(new FileSettings(), "Level", "LevelIndex", "x");
		SaveGameManager.Instance.SaveGameToFile(Section(bad, "Checkpoint", "LastCheckpoint", "0"));
		List<string> log = CaptureLog();

		// Reiniciar reads the savegame written above.
		Find<PlayerCheckpoint>("CheckPoint1").Reiniciar();
		Engine.Step(Dt);

		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("Scene index is not a valid number.", log);
	}

	/// <summary>
	/// Level objects go through save, load and restart using the level manager's own methods.
	/// </summary>
	[Fact]
	public void RestoreObjectsSaveLoadAndResetThroughTheLevelManager()
	{
		LoadScene(1);
		ILevelManager level = Singleton<ILevelManager>.Instance;
		GameObject bridge = new GameObject("Bridge");
		GameObject gate = new GameObject("Gate");
		gate.AddComponent<BoxCollider>().isTrigger = true;
		GameObject totem = new GameObject("Totem");
		TotemActivator activator = totem.AddComponent<TotemActivator>();
		activator.FollowControl = totem.AddComponent<SmoothFollowController>();
		activator.FollowControl.enabled = false;
		// The restore list is replaced before the next step, so the three new objects are the ones
		// handled.
		Find<PlayerCheckpoint>("CheckPoint1").RestoreObjects = new ICheckpointRestore[]
		{
			bridge.AddComponent<GameObjectRestore>(), gate.AddComponent<TriggerRestore>(), totem.AddComponent<TotemRestore>()
		};
		Engine.Step(Dt);
		DoorSwitchLogic doorSwitch = Find<DoorSwitchLogic>("DoorSwitch");
		DoorLogic door = Find<DoorLogic>("Door");

		// The changed states below are the ones that must survive save and load.
		bridge.SetActive(false);
		gate.collider.enabled = false;
		totem.transform.position = new Vector3(2f, 0f, 3f);
		doorSwitch.IsActive = door.IsOpen = true;
		FileSettings saved = new FileSettings();
		level.SaveLevelObjects(saved);
		Assert.Equal("False", saved.Settings["Level1_CheckPoint0_GameObject_Index0"].Get("Enabled"));

		bridge.SetActive(true);
		gate.collider.enabled = true;
		totem.transform.position = Vector3.zero;
		doorSwitch.IsActive = door.IsOpen = false;
		// Loading reads the manager's current settings rather than a file.
		SaveGameManager.Instance.CurrentSavegameSettings = saved;
		GameObject infoObject = new GameObject("Info");
		// The info object stays inactive and only lends the level's checkpoint list.
		infoObject.SetActive(false);
		LevelInfo info = infoObject.AddComponent<LevelInfo>();
		info.CheckPoints = level.CheckPoints;
		// Loading level 1's objects brings back every changed state.
		level.LoadNextLevelObjectsFromSettings(info, 1);
		Assert.False(bridge.activeSelf);
		Assert.False(gate.collider.enabled);
		Assert.Equal(new Vector3(2f, 0f, 3f), totem.transform.position);
		Assert.True(doorSwitch.IsActive && door.IsOpen);

		// Restarting returns the objects to their first state: active, enabled, at the origin and
		// closed.
		level.RestartLevelObjects();
		Assert.True(bridge.activeSelf);
		Assert.True(gate.collider.enabled);
		Assert.Equal(Vector3.zero, totem.transform.position);
		Assert.False(doorSwitch.IsActive || door.IsOpen);

		// With the override off, objects are saved and loaded under the scene's build index.
		level.LevelIndexOverride = false;
		// CurrentLevelIndex is set to 3 while the round trip still has to bring back the bridge
		// state.
		level.CurrentLevelIndex = 3;
		bridge.SetActive(false);
		saved = new FileSettings();
		level.AddLevelSettings(saved);
		level.SaveLevelObjects(saved);
		SaveGameManager.Instance.SaveGameToFile(saved);
		bridge.SetActive(true);
		level.LoadLevelObjectsFromSettings();
		Assert.False(bridge.activeSelf);
	}

	/// <summary>
	/// Death swaps the player for a ragdoll posed like it, and respawn restores the player at the
	/// last checkpoint.
	/// </summary>
	[Fact]
	public void RagdollDeathAndRespawnRestoreTheLastCheckpoint()
	{
		LoadScene(1);
		GameObject player = GameObject.FindWithTag("Player");
		PlayerCharacter character = player.GetComponent<PlayerCharacter>();
		// The player gets a Root_M/Spine chain with the spine at local (0,1,0).
		GameObject bone = new GameObject("Spine");
		bone.transform.SetParent(new GameObject("Root_M").transform, false);
		bone.transform.parent.SetParent(player.transform, false);
		bone.transform.localPosition = new Vector3(0f, 1f, 0f);
		// The ragdoll prefab has the same chain, so the bones can be matched by name.
		GameObject ragdoll = new GameObject("Ragdoll");
		GameObject ragdollBone = new GameObject("Spine");
		ragdollBone.transform.SetParent(new GameObject("Root_M").transform, false);
		ragdollBone.transform.parent.SetParent(ragdoll.transform, false);
		// The prefab stays inactive, so it does no work of its own.
		ragdoll.SetActive(false);
		PlayerManager players = PlayerManager.Instance;
		players.RagdollPrefab = ragdoll.transform;
		character.Score = 200f;
		player.transform.position = new Vector3(0f, 0f, 6f);
		Engine.Step(Dt);
		// The door is opened after the checkpoint has saved, so respawn has to close it again.
		Find<DoorLogic>("Door").IsOpen = true;

		// KillPlayer, then the swap: the player is marked dead and hidden.
		players.KillPlayer();
		players.SwitchPlayerWithRagdoll();
		Assert.Equal(CharacterStatus.Dead, character.CurrentState);
		Assert.False(player.activeSelf);
		Transform ragdollRoot = players.PlayerRagdoll.FindChild("Root_M");
		// The ragdoll spine copies the player's pose, and the camera looks at the ragdoll root.
		Assert.Equal(new Vector3(0f, 1f, 0f), ragdollRoot.Find("Spine").localPosition);
		Assert.Same(ragdollRoot, Camera3P.Instance.TargetLookAt);

		// Respawn removes the ragdoll and restores state, HP, position and the door.
		players.RespawnPlayer();
		Engine.Step(Dt);
		Assert.True(player.activeSelf);
		Assert.Null(players.PlayerRagdoll);
		Assert.Equal(CharacterStatus.Normal, character.CurrentState);
		Assert.Equal(100f, character.CurrentHitPoints);
		// The score of 200 comes back at about 50.
		Assert.InRange(character.Score, 50f, 51f);
		Assert.Equal(7.5f, player.transform.position.z, 2);
		Assert.False(Find<DoorLogic>("Door").IsOpen);
		Assert.Same(player.transform.FindChild("targetLookAt"), Camera3P.Instance.TargetLookAt);
	}
}
