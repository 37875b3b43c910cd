/*
 * xUnit tests for level streaming, menus, messages, cinematics and event delegates, run on
 * TestScene's simulated engine. Each test assembles objects and components by hand, moves the
 * player or sets input, advances time, and asserts on scene and manager state. The helpers make a
 * trigger box at a given depth, teleport the player and let time run briefly, and hold a key for
 * exactly one engine step. The GUI and level managers are read through the singleton factory, so
 * assertions see the same instances the components under test use.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelAndMenuTests : TestScene
{
	/// <summary>
	/// Builds a 12 by 4 by 1 box at (0, 0, z) through Box with its flag set, then adds the
	/// component under test. For z 3 the box spans z 2.5 to 3.5, so Walk to 3 puts the player
	/// inside and Walk to 1.5 puts it outside, which produces the enter and exit pairs the tests
	/// rely on.
	/// </summary>
	private static T Trigger<T>(string name, float z) where T : Component
	{
		return Box(name, new Vector3(0f, 0f, z), new Vector3(12f, 4f, 1f), true).AddComponent<T>();
	}

	private static void Walk(Component player, float z)
	{
		// The player is teleported rather than moved, and 0.1 seconds of simulation then give
		// trigger enter and exit callbacks the chance to fire.
		player.transform.position = new Vector3(0f, 0f, z);
		Run(0.1f);
	}

	private static void Key(KeyCode key)
	{
		// Holding the key for exactly one Dt step makes a single-frame press. Releasing it
		// afterwards keeps later steps from seeing it held.
		Input.SetKey(key, true);
		Engine.Step(Dt);
		Input.SetKey(key, false);
	}

	private static GUIManagerGeneral Gui { get { return (GUIManagerGeneral)Singleton<IManagerFactory>.Instance.GuiManager; } }
	private static ILevelManager Lm { get { return Singleton<IManagerFactory>.Instance.LevelManager; } }

	private static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static int Clones(string name)
	{
		// Unity names instantiated copies with a (Clone) suffix, so this counts the instances of a
		// prefab and leaves out the prefab itself.
		return System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), g => g.name == name + "(Clone)").Length;
	}

	private static void Section()
	{
		// Scene builder registered as Section: a Level 0x root with a LevelRemover child, which
		// the additive loader test expects to find after loading.
		new GameObject("Level Remover 0x").AddComponent<LevelRemover>().transform.SetParent(new GameObject("Level 0x").transform, false);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	[InlineData(false, false)]
	public void LevelLoaderLoadsItsLevelOnEnteringAndSetsUpTheRemovers(bool additive, bool async)
	{
		// Registers the scene builders the loader can load by name. The test expects Section to
		// arrive, because its Level 0x root is what the assertions look for.
		Application.RegisterScene("Level", Scenes.Level);
		Application.RegisterScene("Section", Section);
		// EnableInstancer is static and keeps its value between tests, so each test that depends
		// on it sets it explicitly.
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
		// A non-additive load replaces the scene and destroys both the loader and the player, so
		// Unity's overloaded null check reports them null. Only the additive case keeps both
		// alive.
		Assert.Equal(additive, loader != null && tomas != null);
		if (!additive) return;

		// Gives an async load time to finish before the remover wiring is checked.
		Run(2f);
		Transform section = GameObject.Find("Level 0x").transform;
		// Sections are chained this way: the loader's NextLevelRemover deletes the newly loaded
		// section, and the remover inside that section deletes the level the loader sat in.
		Assert.Same(section, loader.NextLevelRemover.TransformToDelete);
		Assert.Same(loader.CurrentLevel, section.GetComponentInChildren<LevelRemover>().TransformToDelete);
		// Leaving and re-entering the loader must not load Section again. Two removers are
		// expected: the one set on the loader and the one inside the single loaded section.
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
		// The LevelInfo's object starts inactive so its fields are already set when its components
		// wake on activation.
		LevelInfo info = Inactive("LevelSetup").AddComponent<LevelInfo>();
		info.FirstLevelCheckpoint = cp2;
		info.CheckPoints = new[] { cp2 };
		info.gameObject.SetActive(true);
		LevelRemover remover = Trigger<LevelRemover>("Remover", 3f);
		remover.TransformToDelete = new GameObject("Level 00").transform;
		remover.LevelInfo = info;

		// This first entry comes before PlayerCheckPoint is assigned and leaves Level 00 standing.
		// The level is destroyed only after the player leaves and re-enters with a checkpoint set.
		Walk(tomas, 3f);
		Assert.NotNull(GameObject.Find("Level 00"));
		Walk(tomas, 1.5f);
		remover.PlayerCheckPoint = cp2;
		Walk(tomas, 3f);
		Assert.Null(GameObject.Find("Level 00"));
		// Removing the level makes cp2 both the last and the first-level checkpoint and adopts its
		// CurrentLevelIndex of 2. That index is also stored in the settings, where
		// GetLevelIndexFromSettings reads it back.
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
		GameObject holder = Inactive("Starters");
		LevelInfo info = holder.AddComponent<LevelInfo>();
		info.FirstLevelCheckpoint = new GameObject("First").transform;
		info.CheckPoints = new[] { info.FirstLevelCheckpoint };
		// Four starters share one object and only the third has RestoreInstancer set. Three crate
		// clones are expected, one for each starter that does not restore.
		foreach (bool restore in new[] { false, false, true, false })
		{
			LevelStarter s = holder.AddComponent<LevelStarter>();
			s.Prefabs = new[] { crate };
			s.RestoreInstancer = restore;
		}
		// GetComponent returns the first LevelStarter, so only that starter carries the LevelInfo,
		// and the first checkpoint is expected to become the last checkpoint.
		holder.GetComponent<LevelStarter>().CurrentLevelInfo = info;
		SceneLoading spinner = holder.AddComponent<SceneLoading>();
		// The spinner's target is the crate prefab itself, not a clone, so the rotation check
		// reads the original object.
		spinner.Obj = crate.transform;
		spinner.Speed = 90f;
		holder.SetActive(true);
		Assert.Equal(3, Clones("Crate"));
		Assert.Same(info.FirstLevelCheckpoint, Lm.LastCheckpoint);
		Engine.Run(50, Dt);
		Assert.Equal(90f, crate.transform.eulerAngles.z, 1);
	}

	/// <summary>
	/// Track piece template placed at x with an AnchorPoint child 10 units ahead on z. The track
	/// places each next piece at the previous piece's anchor, which is why the clones end up at x
	/// 20 even though this template sits at x 100.
	/// </summary>
	private static GameObject Piece(string name, float x)
	{
		GameObject piece = new GameObject(name);
		piece.transform.position = new Vector3(x, 0f, 0f);
		GameObject anchor = new GameObject("AnchorPoint");
		anchor.transform.SetParent(piece.transform, false);
		anchor.transform.localPosition = new Vector3(0f, 0f, 10f);
		return piece;
	}

	[Fact]
	public void EndlessTrackAdvancesWithinItsLimitAndKillPlayerOpensTheRestartWindow()
	{
		TomasController tomas = Level();
		GameObject go = Inactive("Track");
		LevelManagerMultiplePieces track = go.AddComponent<LevelManagerMultiplePieces>();
		GameObject start = Piece("Start", 20f);
		track.StartPieces = new[] { start };
		track.PiecesOptions = new[] { Piece("Piece", 100f) };
		// The object is activated only after both piece arrays are assigned, so the track sees
		// them when it starts.
		go.SetActive(true);
		Trigger<LevelUpdate>("Advance", 3f);
		Engine.Step(Dt);
		// Two clones are chained from the start piece, which sits at (20, 0, 0) with its anchor at
		// z 10: the first clone goes at z 10 and the second at z 20.
		Assert.Equal(2, Clones("Piece"));
		Assert.Same(start, track.GetFirstPiece());

		Walk(tomas, 3f);
		// Advancing destroys the oldest piece (the start piece, now null under Unity's check) and
		// appends a third clone at z 30. The clone at z 10 then becomes the first piece.
		Assert.True(start == null);
		Assert.Equal(3, Clones("Piece"));
		Assert.Equal(new Vector3(20f, 0f, 10f), track.GetFirstPiece().transform.position);
		Assert.NotNull(System.Array.Find(Object.FindObjectsOfType<GameObject>(), g => g.transform.position == new Vector3(20f, 0f, 30f)));
		// A further GeneratePieces call adds nothing, because the track is already at its limit of
		// three.
		track.GeneratePieces();
		Assert.Equal(3, Clones("Piece"));

		PlayerManager.Instance.RagdollPrefab = new GameObject("Ragdoll").transform;
		PlayerManager.Instance.KillPlayer();
		Engine.Step(Dt);
		// The restart window is drawn with the immediate-mode GUI. GUI.drawn collects the drawn
		// labels and GUI.Click presses a button by its caption.
		Assert.Contains("Game Over. Desea reiniciar?", GUI.drawn);
		GUI.Click("Reiniciar");
		Run(0.1f);
		// Reiniciar closes the window and brings the player back to Normal. A second death
		// followed by Salir requests an application quit instead.
		Assert.False(track.ShowRestartExitWindow);
		Assert.Equal(CharacterStatus.Normal, tomas.playerChar.CurrentState);
		PlayerManager.Instance.KillPlayer();
		GUI.Click("Salir");
		Run(0.1f);
		Assert.True(Application.isQuitRequested);
	}

	[Fact]
	public void EscapePausesAndContinueResumes()
	{
		TomasController tomas = Level();
		// A one-step Escape opens the pause menu, stops time, shows the cursor and disables player
		// input. Continue reverses all four.
		Key(KeyCode.Escape);
		Assert.True(Gui.PauseMenu.gameObject.activeSelf && Time.timeScale == 0f);
		Assert.True(Gui.IsPaused && Camera3P.Instance.ShowCursor && !tomas.EnablePlayerInput);
		Click("bt_Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Gui.IsPaused || Camera3P.Instance.ShowCursor || !tomas.EnablePlayerInput);
		// The pause menu object stays active during its closing transition and is expected to be
		// inactive by 0.8 s.
		Run(0.8f);
		Assert.False(Gui.PauseMenu.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeIsIgnoredDuringTheMenuTransition()
	{
		Level();
		// Escape is held here, not tapped. The first step pauses and steps during the menu
		// transition ignore the key, so the game is still paused at 0.6 s. By 0.8 s the still-held
		// key has toggled the pause off.
		Input.SetKey(KeyCode.Escape, true);
		Run(0.6f);
		Assert.True(Gui.PauseMenu.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Run(0.2f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(1f, Time.timeScale);
		Run(0.8f);
		Assert.False(Gui.PauseMenu.gameObject.activeSelf);
	}

	[Fact]
	public void DeathShowsTheDeadMenuOnceAndLoadLastCheckPointRespawns()
	{
		TomasController tomas = Level();
		// The player dies away from the respawn point, so loading the last checkpoint visibly
		// moves it back to z 1.5.
		tomas.transform.position = new Vector3(0f, 0f, 4f);
		tomas.playerChar.ApplyDamage(1000f);
		Run(1f);
		// Escape after death must not open the pause menu over the dead menu. The dead audio plays
		// once in total, even after a further second and the key press.
		Key(KeyCode.Escape);
		Assert.True(Gui.DeadMenu.gameObject.activeSelf && !Gui.PauseMenu.gameObject.activeSelf && !tomas.EnablePlayerInput);
		Assert.Equal(1, Gui.DeadAudio.playCount);
		Click("bt_LoadLastCheckPoint");
		Assert.True(!Gui.DeadMenu.gameObject.activeSelf && tomas.EnablePlayerInput);
		Assert.Equal(CharacterStatus.Normal, tomas.playerChar.CurrentState);
		Assert.Equal(new Vector3(0f, 0f, 1.5f), tomas.transform.position);
	}

	[Fact]
	public void MissingDeadMenuLeavesEscapeAndDeathWithoutMenus()
	{
		TomasController tomas = Level();
		// With DeadMenu null, the pause menu does not open and death plays no dead audio.
		Gui.DeadMenu = null;
		Key(KeyCode.Escape);
		Assert.False(Gui.PauseMenu.gameObject.activeSelf);
		tomas.playerChar.ApplyDamage(1000f);
		Run(0.2f);
		Assert.Equal(0, Gui.DeadAudio.playCount);
	}

	[Theory]
	[InlineData("bt_Reiniciar", true, 2)]
	[InlineData("bt_Salir", false, 0)]
	public void MenuButtonsLoadTheirLevel(string button, bool die, int level)
	{
		RegisterScenes();
		TomasController tomas = Level();
		// Reiniciar is expected to load this checkpoint's CurrentLevelIndex, 2, and Salir to load
		// level 0. Either button must restore timeScale to 1 after the pause.
		GameObject.Find("CheckPoint1").GetComponent<PlayerCheckpoint>().CurrentLevelIndex = 2;
		if (die) tomas.playerChar.ApplyDamage(1000f);
		else Key(KeyCode.Escape);
		Run(0.2f);
		// The button receives a SendMessage("OnClick"), which is how NGUI delivers clicks.
		GameObject.Find(button).SendMessage("OnClick");
		Run(0.1f);
		Assert.Equal(level, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WinTriggerShowsTheWinMenu()
	{
		TomasController tomas = Level();
		Gui.AmbientAudio.Play();
		// Reaching z 30 enters the scene's win trigger. The ambient audio stops at once, while the
		// win audio is expected only after a further 0.5 s.
		Walk(tomas, 30f);
		Assert.True(Gui.WinMenu.gameObject.activeSelf && !Gui.AmbientAudio.isPlaying && !tomas.EnablePlayerInput);
		Run(0.5f);
		Assert.Equal(1, Gui.WinAudio.playCount);
	}

	[Fact]
	public void MessagesShowOnEnteringAndHideAfterTheirTime()
	{
		TomasController tomas = Level();
		InformationMessage info = Trigger<InformationMessage>("Info", 3f);
		info.Message = Inactive("InfoLabel");
		info.MessageShowTime = 1f;
		BackgroundFadeOut fade = Trigger<BackgroundFadeOut>("Fade", 3f);
		fade.Background = new GameObject("Background");
		// The original shared material is kept for comparison. The fade is expected to work on a
		// per-renderer copy, so the renderer's material ends transparent while this original stays
		// opaque.
		Material shared = fade.Background.AddComponent<Renderer>().sharedMaterial = new Material();
		// A fade trigger with no Background must not throw when the player enters it.
		Trigger<BackgroundFadeOut>("FadeWithoutBackground", 3f);
		DevelopmentMessage dev = new GameObject("Dev").AddComponent<DevelopmentMessage>();
		dev.Message = new GameObject("DevText").AddComponent<GUIText>();
		dev.MessageShowTime = 1f;
		Walk(tomas, 3f);
		Assert.True(info.Message.activeSelf && dev.Message.gameObject.activeSelf);
		Assert.Equal(490f, dev.Message.pixelOffset.y);
		Run(1f);
		// After MessageShowTime the label, the InformationMessage trigger object itself and the
		// development text are all hidden.
		Assert.False(info.Message.activeSelf || info.gameObject.activeSelf || dev.Message.gameObject.activeSelf);
		// Midway through the fade, the alpha lies strictly between opaque and clear.
		Assert.InRange(fade.BackGroundMat.GetColor("_Color").a, 0.1f, 0.99f);
		Run(5f);
		Assert.Equal(0f, fade.Background.renderer.sharedMaterial.GetColor("_Color").a);
		Assert.Equal(1f, shared.GetColor("_Color").a);
	}

	/// <summary>
	/// Builds an NGUI EventDelegate for a method named as a string and wraps each argument, in
	/// order, as a Parameter, so the call receives them positionally.
	/// </summary>
	private static EventDelegate Call(MonoBehaviour target, string method, params object[] args)
	{
		EventDelegate d = new EventDelegate(target, method);
		d.parameters = System.Array.ConvertAll(args, a => new EventDelegate.Parameter(a));
		return d;
	}

	[Fact]
	public void InteractiveMessageShowsItsPromptAndRunsItsEventsOnItsKey()
	{
		TomasController tomas = Level();
		List<string> logs = CaptureLog();
		GameObject prompt = new GameObject("Prompt");
		prompt.AddComponent<UILabel>();
		InteractiveMessage msg = Trigger<InteractiveMessage>("Lever", 3f);
		msg.MessagePrefab = prompt;
		msg.Events = new List<EventDelegate> { Call(new GameObject().AddComponent<EventDelegateTest>(), "EventStringTest", "pulled") };
		Walk(tomas, 3f);
		Assert.Same(Gui.UIRootTransform, GameObject.Find("Prompt(Clone)").transform.parent);
		Walk(tomas, 1.5f);
		Assert.Null(GameObject.Find("Prompt(Clone)"));
		// Leaving disarms the message: the key pressed outside runs no event.
		Input.SetAxis("Interaction", 1f);
		Run(0.2f);
		Input.SetAxis("Interaction", 0f);
		Walk(tomas, 3f);
		Assert.NotNull(GameObject.Find("Prompt(Clone)"));
		Input.SetAxis("Interaction", 1f);
		Run(0.2f);
		Assert.Null(GameObject.Find("Prompt(Clone)"));
		// Only the press made inside the trigger logs the event, and exactly once even though the
		// axis stays at 1 for 0.2 s.
		Assert.Single(logs, "String test executed: pulled");
	}

	[Theory]
	[InlineData(true, "LoadNextLevel", 2)]
	[InlineData(false, "FirstLevel", 0)]
	public void CinematicTriggerPlaysTheCinematicUntilSkippedOrOverThenLoads(bool skip, string then, int level)
	{
		RegisterScenes();
		// A registered scene is loaded by index, and the player is looked up by its tag instead of
		// being built by the test.
		Application.LoadLevel(1);
		Run(0.2f);
		TomasController tomas = GameObject.FindWithTag("Player").GetComponent<TomasController>();
		GameObject screen = Inactive("Screen");
		screen.AddComponent<Renderer>().sharedMaterial = new Material();
		screen.AddComponent<AudioSource>();
		CinematicaLogic cine = screen.AddComponent<CinematicaLogic>();
		cine.Movie = new MovieTexture { duration = 2f };
		GameObject hud = new GameObject("Hud");
		cine.ToDeactivateOnVideo = new[] { hud };
		// The screen is switched on when the video starts and off after it. The HUD gets the
		// opposite treatment.
		cine.ToActivateOnVideo = cine.ToDeactivateAfterVideo = new[] { screen };
		cine.ToActivateAfterVideo = new[] { hud };
		// OnKey runs FinishCinematic first and then the method named by the theory row.
		cine.OnKey = new List<EventDelegate> { new EventDelegate(cine, "FinishCinematic"), new EventDelegate(cine, then) };
		Trigger<CinematicTrigger>("Cinematic", 3f).Events = new List<EventDelegate> { new EventDelegate(cine, "PlayCinematic"), new EventDelegate(cine, "PlayingCinematic") };
		// Walking to z 6 creates a savegame, so the later check shows whether the cinematic's
		// ending kept it.
		Walk(tomas, 6f);
		Assert.True(SaveGameManager.Instance.IsSavegameCreated());

		Walk(tomas, 3f);
		Assert.True(cine.Movie.isPlaying && screen.activeSelf && !hud.activeSelf && !tomas.EnablePlayerInput);
		Assert.Same(cine.Movie, screen.renderer.material.mainTexture);
		Assert.Equal(CharacterStatus.Invulnerable, tomas.playerChar.CurrentState);
		if (skip) Key(KeyCode.Space);
		else Run(1.9f);
		Assert.False(cine.Movie.isPlaying || screen.activeSelf || !hud.activeSelf || !tomas.EnablePlayerInput);
		Assert.Equal(CharacterStatus.Normal, tomas.playerChar.CurrentState);
		// Skipping is expected to keep the savegame, while letting the movie run out is expected
		// to leave none.
		Assert.Equal(skip, SaveGameManager.Instance.IsSavegameCreated());
		// The level load lands one engine step after the cinematic ends.
		Engine.Step(Dt);
		Assert.Equal(level, Application.loadedLevel);
	}

	[Fact]
	public void CinematicStopsOnceOnSpacePressedWhilePlaying()
	{
		List<string> logs = CaptureLog();
		GameObject screen = new GameObject("Screen");
		screen.AddComponent<Renderer>().sharedMaterial = new Material();
		screen.AddComponent<AudioSource>();
		CinematicaLogic cine = screen.AddComponent<CinematicaLogic>();
		cine.Movie = new MovieTexture { duration = 2f };
		cine.ToDeactivateOnVideo = cine.ToActivateOnVideo = cine.ToDeactivateAfterVideo = cine.ToActivateAfterVideo = new GameObject[0];
		cine.OnKey = new List<EventDelegate> { Call(new GameObject().AddComponent<EventDelegateTest>(), "EventStringTest", "stop") };
		// A Space press before PlayCinematic must not count toward OnKey.
		Key(KeyCode.Space);
		cine.PlayCinematic();
		// Space is held for 0.2 s while the movie plays and the rest of the movie then runs out.
		// OnKey must still fire only once.
		Input.SetKey(KeyCode.Space, true);
		Run(0.2f);
		Input.SetKey(KeyCode.Space, false);
		Run(2f);
		Assert.Single(logs, "String test executed: stop");
	}

	[Fact]
	public void EventDelegateTestStartAndGenericEventLoaderRunTheirListsInOrder()
	{
		TomasController tomas = Level();
		List<string> logs = CaptureLog();
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		GameObject go = Inactive("Events");
		EventDelegateTest t = go.AddComponent<EventDelegateTest>();
		t.EventList.Add(Call(t, "EventTest"));
		t.EventArray = new[] { Call(t, "EventStringTest", "hi") };
		t.NGUIEventList = new List<EventDelegate> { Call(t, "EventTransformTest", a), Call(t, "EventTwoTransformTest", a, b) };
		// Activation runs the three start lists in order: EventList, then EventArray, then
		// NGUIEventList, with multi-argument delegates receiving their transforms in order.
		go.SetActive(true);
		// The second group reuses t.EventList, so entering the trigger runs EventTest again and
		// the start message is logged a second time.
		Trigger<GenericEventLoader>("Loader", 3f).Events = new List<EventsGroup>
		{
			new EventsGroup { EventsList = new List<EventDelegate> { Call(t, "EventStringTest", "1"), Call(t, "EventStringTest", "2") } },
			new EventsGroup { EventsList = t.EventList }
		};
		Walk(tomas, 3f);
		Assert.Equal(new[] { "event executed at start", "String test executed: hi", "Transform test from obj: A", "2 Transforms recevied: 'A' and 'B'.",
			"String test executed: 1", "String test executed: 2", "event executed at start" }, logs);
	}
}
