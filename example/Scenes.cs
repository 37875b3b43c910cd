/*
 * The game's two scenes built in code from the scripts of src/, with the field values the scene
 * files would hold; missing art is an empty object. Objects are made inactive, wired, then all
 * activated, so that Awake sees the scene as the engine would load it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene by adding objects to the roots list, wiring their fields and references, and
/// finally activating them all through ActivateAll, so both public builders must end with that
/// call.
/// </summary>
public static class Scenes
{
	public const string Product = "ExampleGame";
	public const string Company = "ExampleStudio";

	/// <summary>
	/// Holds only top-level objects, since a child's activity follows its root's. It is static and
	/// emptied by ActivateAll, so each scene build starts with an empty list.
	/// </summary>
	private static readonly List<GameObject> roots = new List<GameObject>();

	private static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		// Only a root is deactivated here. A child keeps its own active flag, and Menu relies on
		// that to hide a menu by turning the flag off.
		if (parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else go.transform.SetParent(parent.transform, false);
		// The position is set after parenting without keeping the world position, so a child's
		// coordinates are relative to its parent. For example, a SpawnPoint at local z 1.5 under
		// CheckPoint2 at z 6 ends up at world z 7.5.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static void ActivateAll()
	{
		// Roots are activated in the order they were made, and each one brings along its children
		// whose own flag is still on.
		foreach (GameObject go in roots) go.SetActive(true);
		roots.Clear();
	}

	private static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	private static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(sx, sy, sz);
		// Lifting the centre by half the height puts the bottom of the box at the object's origin.
		// For example, a height of 3 gives a centre of y 1.5 and a box spanning y 0 to 3.
		b.center = new Vector3(0f, sy / 2f, 0f);
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// The managers object each scene holds: environment, factory and savegame manager.
	/// </summary>
	private static ManagerFactoryGeneral Managers()
	{
		GameObject go = Make("Managers", 0f, 0f, 0f);
		IEnvironment env = Add<IEnvironment>(go);
		env.productName = Product;
		env.companyName = Company;
		ManagerFactoryGeneral factory = Add<ManagerFactoryGeneral>(go);
		// The factory is given the environment object that sits on this same object. Its product
		// and company names match the ones Program gives Application.
		factory.Environment = env;
		Add<SaveGameManager>(go);
		return factory;
	}

	private static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton b = Add<UIButton>(Make(name, 0f, 0f, 0f, parent));
		// The delegate names the target method, and Program.Click finds a button either by the
		// object's name or by that method name.
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	private static TweenScale Menu(GameObject parent, string name, bool shown)
	{
		GameObject go = Make(name, 0f, 0f, 0f, parent);
		// A child set inactive here stays hidden after ActivateAll, because only roots are
		// activated. These menus remain off until a script turns them on.
		go.SetActive(shown);
		return Add<TweenScale>(go);
	}

	public static void StartMenu()
	{
		Managers();
		GameObject root = Make("UI Root", 0f, 0f, 0f);
		StartMenuManager menu = Add<StartMenuManager>(root);
		menu.StartInterface = Menu(root, "StartInterface", true);
		menu.StartControles = Menu(root, "StartControles", true);
		Button(menu.StartInterface.gameObject, "bt_NewGame", menu, "NewGame");
		// Of the three buttons, only Load Game is kept on the menu.
		menu.bt_LoadGame = Button(menu.StartInterface.gameObject, "bt_LoadGame", menu, "LoadGame");
		Button(menu.StartInterface.gameObject, "bt_Exit", menu, "Exit");
		ActivateAll();
	}

	public static void Level()
	{
		ManagerFactoryGeneral factory = Managers();
		GameObject mgr = Make("LevelManagers", 0f, 0f, 0f);
		LevelManagerGeneral level = Add<LevelManagerGeneral>(mgr);
		GUIManagerGeneral gui = Add<GUIManagerGeneral>(mgr);
		factory.LevelManager = level;
		factory.GuiManager = gui;
		factory.CombatSystem = Add<CombatSystemGeneral>(mgr);
		PlayerManager players = Add<PlayerManager>(mgr);
		level.CameraTriggers = Make("CameraTriggers", 0f, 0f, 0f).transform;
		level.Effects = Make("Effects", 0f, 0f, 0f).transform;

		// GUI: pause, dead and win menus start hidden; the hit point bar.
		GameObject ui = Make("UI Root", 0f, 0f, 0f);
		gui.UIRootTransform = ui.transform;
		gui.PauseMenu = Menu(ui, "PauseMenu", false);
		gui.DeadMenu = Menu(ui, "DeadMenu", false);
		gui.WinMenu = Menu(ui, "WinMenu", false);
		gui.WinAudio = Add<AudioSource>(Make("WinAudio", 0f, 0f, 0f, mgr));
		gui.DeadAudio = Add<AudioSource>(Make("DeadAudio", 0f, 0f, 0f, mgr));
		gui.AmbientAudio = Add<AudioSource>(Make("AmbientAudio", 0f, 0f, 0f, mgr));
		Button(gui.PauseMenu.gameObject, "bt_Continue", gui, "Continue");
		Button(gui.PauseMenu.gameObject, "bt_Salir", gui, "Salir");
		Button(gui.DeadMenu.gameObject, "bt_LoadLastCheckPoint", gui, "LoadLastCheckPoint");
		Button(gui.DeadMenu.gameObject, "bt_Reiniciar", gui, "Reiniciar");
		GameObject hud = Make("HitPointBar", 0f, 0f, 0f, ui);
		HitPointBar bar = Add<HitPointBar>(hud);
		bar.Bar = Add<UIProgressBar>(Make("Bar", 0f, 0f, 0f, hud));
		bar.BarDelay = Add<UIProgressBar>(Make("BarDelay", 0f, 0f, 0f, hud));
		bar.Progres_Bar = Add<UIProgressBar>(Make("Progress", 0f, 0f, 0f, hud));
		bar.HitPoints = Add<UILabel>(Make("HitPoints", 0f, 0f, 0f, hud));
		bar.LbScore = Add<UILabel>(Make("Score", 0f, 0f, 0f, hud));

		// The level along +Z: floor, checkpoints, a totem, the door and its switch, damage, death, and
		// the win beyond.
		Box(Make("Floor", 0f, -1f, 20f), 12f, 1f, 60f, false);
		PlayerCheckpoint cp1 = Checkpoint("CheckPoint1", 0f, 0);
		PlayerCheckpoint cp2 = Checkpoint("CheckPoint2", 6f, 1);
		cp1.IsFirstPoint = true;
		cp1.ForceSpecificHitPoints = true;
		level.FirstLevelCheckpoint = cp1.transform;
		level.CheckPoints = new Transform[] { cp1.transform, cp2.transform };

		GameObject door = Make("Door", 3f, 0f, 10f);
		DoorLogic doorLogic = Add<DoorLogic>(door);
		doorLogic.DoorAnimator = Add<Animator>(door);
		doorLogic.DoorAnimator.runtimeAnimatorController = Controllers.Door();
		doorLogic.DoorAudio = Add<AudioSource>(door);
		doorLogic.DoorAudio.clip = new AudioClip { name = "DoorSound", length = 3f };
		SmoothFollowController follow = Totem(2f, 4f);
		GameObject sw = Make("DoorSwitch", 2f, 0f, 9f);
		// The trigger spans x 0 to 4, y 0 to 2 and z 7.5 to 10.5, which reaches up to the door at
		// z 10.
		Box(sw, 4f, 2f, 3f, true);
		DoorSwitchLogic swLogic = Add<DoorSwitchLogic>(sw);
		swLogic.DoorAnimator = doorLogic.DoorAnimator;
		swLogic.SwitchAnim = Add<Animator>(sw);
		swLogic.SwitchAnim.runtimeAnimatorController = Controllers.Switch();
		swLogic.Message = Add<InteractiveMessage>(sw);
		swLogic.Message.MessagePrefab = Prompt("SwitchPrompt");
		swLogic.Message.Events.Add(new EventDelegate(swLogic, "OpenDoor"));
		swLogic.TotemFollowControl = follow;
		// The socket is one unit along x from the switch, at world (3, 0, 9).
		swLogic.CustomTarget = Make("TotemSocket", 1f, 0f, 0f, sw).transform;
		DoorSwitchRestore swRestore = Add<DoorSwitchRestore>(sw);
		swRestore.SwitchAnim = swLogic.SwitchAnim;
		swRestore.Logic = swLogic;
		DoorRestore doorRestore = Add<DoorRestore>(door);
		doorRestore.DoorAnim = doorLogic.DoorAnimator;
		doorRestore.Logic = doorLogic;
		// The second checkpoint is handed both restore components, the switch's and the door's.
		cp2.RestoreObjects = new ICheckpointRestore[] { swRestore, doorRestore };

		GameObject hurt = Make("DamageTrigger", 0f, 0f, 13f);
		// The strip covers the full floor width, x -6 to 6, between z 12.5 and 13.5.
		Box(hurt, 12f, 3f, 1f, true);
		DamageTrigger damage = Add<DamageTrigger>(hurt);
		damage.Damage = Add<CharacterDamage>(hurt);
		// Each hit carries 25 melee damage, measured against the player's 100 hit points.
		damage.Damage.DamageInfo = new DamageInfo(25f, DamageType.Melee);
		// This trigger spans x -6 to -4 and z 15 to 19, along the left edge of the floor.
		Box(Make("DeadTrigger", -5f, 0f, 17f), 2f, 3f, 4f, true).gameObject.AddComponent<DeadTrigger>();
		Box(Make("WinTrigger", 0f, 0f, 30f), 12f, 3f, 1f, true).gameObject.AddComponent<WinTrigger>();

		GameObject enemy = Make("Enemy", -4f, 0f, 12f);
		CharacterAI ai = Add<CharacterAI>(enemy);
		ai.MaxHitPoints = ai.CurrentHitPoints = 100f;
		CharacterLogicGeneral logic = Add<CharacterLogicGeneral>(enemy);
		logic.Character = ai;
		logic.Animator = Add<Animator>(enemy);
		logic.Animator.runtimeAnimatorController = Controllers.Enemy();
		ai.CharacterLogic = logic;

		// The player at the first spawn point, and the camera behind it.
		GameObject player = Make("Tomas", 0f, 0f, cp1.SpawnPoint.position.z);
		// Program.Status uses this tag to find the player.
		player.tag = "Player";
		CharacterController cc = Add<CharacterController>(player);
		cc.radius = 0.3f;
		cc.height = 1.2f;
		// The capsule spans y 0 to 1.2, which matches the ColliderHeight 1.2 and ColliderRadius
		// 0.3 written by the Tomas controller's standing states.
		cc.center = new Vector3(0f, 0.6f, 0f);
		Add<Rigidbody>(player);
		Animator anim = Add<Animator>(player);
		anim.runtimeAnimatorController = Controllers.Tomas();
		// With root motion on, the animator moves the body through this CharacterController
		// whenever the controller is enabled, and through the transform otherwise.
		anim.applyRootMotion = true;
		Add<TomasController>(player);
		PlayerCharacter pc = Add<PlayerCharacter>(player);
		pc.MaxHitPoints = pc.CurrentHitPoints = 100f;
		Make("targetLookAt", 0f, 1.4f, 0f, player);
		players.Player = player.transform;
		bar.Character = pc;

		GameObject cam = Make("Main Camera", 0f, 2f, -2f);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<Camera3P>(cam);
		ActivateAll();
	}

	/// <summary>
	/// A totem resting beside the path, which the player activates at its message trigger to
	/// follow them; its follow controller stays off until then.
	/// </summary>
	private static SmoothFollowController Totem(float x, float z)
	{
		GameObject go = Make("Totem", x, 0f, z);
		TotemActivator totem = Add<TotemActivator>(go);
		totem.Controller = Add<CharacterController>(go);
		totem.Controller.radius = 0.4f;
		totem.Controller.height = 1f;
		totem.Controller.center = new Vector3(0f, 0.5f, 0f);
		// The totem's controller and its follow controller both stay off until the message
		// trigger's ActivateTotemFollow event.
		totem.Controller.enabled = false;
		totem.TotemTarget = Make("TotemTarget", 0f, 0f, 0f, go).transform;
		totem.FollowControl = Add<SmoothFollowController>(go);
		totem.FollowControl.target = totem.TotemTarget;
		totem.FollowControl.enabled = false;
		GameObject message = Make("TotemMessage", 0f, 0f, 0f, go);
		// The totem sits at (2, 0, 4), so this 5 by 2 by 2 trigger spans x -0.5 to 4.5 and z 3 to
		// 5, across the player's starting line.
		totem.MessageTrigger = Box(message, 5f, 2f, 2f, true);
		InteractiveMessage interact = Add<InteractiveMessage>(message);
		interact.MessagePrefab = Prompt("TotemPrompt");
		interact.Events.Add(new EventDelegate(totem, "ActivateTotemFollow"));
		return totem.FollowControl;
	}

	/// <summary>
	/// The prompt an interactive message shows under the UI root while the player is inside its
	/// trigger: a plain label, kept outside the UI root as the prefab it stands for.
	/// </summary>
	private static GameObject Prompt(string name)
	{
		// This is made as a root, so ActivateAll turns it on. Program.Status counts a label as a
		// prompt only when its parent is named UI Root, so this object is not reported.
		GameObject go = Make(name, 0f, 0f, 0f);
		Add<UILabel>(go);
		return go;
	}

	private static PlayerCheckpoint Checkpoint(string name, float z, int id)
	{
		GameObject go = Make(name, 0f, 0f, z);
		// The trigger spans the full 12-unit floor width and is 1 unit deep at the checkpoint's z.
		Box(go, 12f, 3f, 1f, true);
		PlayerCheckpoint cp = Add<PlayerCheckpoint>(go);
		cp.SpawnId = id;
		// With the message turned off, the checkpoint does not use an interactive prompt.
		cp.UseInteractiveMessage = false;
		cp.SpawnPoint = Make("SpawnPoint", 0f, 0f, 1.5f, go).transform;
		return cp;
	}
}
