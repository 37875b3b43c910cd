/*
 * The plain animator controllers the example's characters and props are given, in place of the
 * engine's controller assets: states named as the scripts test them, the parameter conditions
 * that lead between them, root-motion speeds and collider curves. Data only.
 */
using UnityEngine;

public static class Controllers
{
	private static AnimatorCondition If(string p) { return new AnimatorCondition(p, AnimatorConditionMode.If, 0f); }
	private static AnimatorCondition IfNot(string p) { return new AnimatorCondition(p, AnimatorConditionMode.IfNot, 0f); }
	private static AnimatorCondition Greater(string p, float v) { return new AnimatorCondition(p, AnimatorConditionMode.Greater, v); }
	private static AnimatorCondition Less(string p, float v) { return new AnimatorCondition(p, AnimatorConditionMode.Less, v); }

	private static AnimatorState State(RuntimeAnimatorController c, string name, float length, bool loop, Vector3 velocity, float height)
	{
		AnimatorState s = c.AddState(name, 0);
		s.length = length;
		s.loop = loop;
		s.velocity = velocity;
		s.curves["ColliderHeight"] = height;
		s.curves["ColliderRadius"] = 0.3f;
		return s;
	}

	private static void Go(AnimatorState from, AnimatorState to, float exitTime, params AnimatorCondition[] when)
	{
		AnimatorTransition t = new AnimatorTransition(to.name, when);
		t.exitTime = exitTime;
		from.transitions.Add(t);
	}

	/// <summary>The player: idle, walking and running by Speed, jump, slide, falling, landing, death.</summary>
	public static RuntimeAnimatorController Tomas()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		AnimatorState idle = State(c, "Base Layer.Idle_01", 2f, true, new Vector3(0f, -2f, 0f), 1.2f);
		AnimatorState locom = State(c, "Locomotion System.Locomotion", 1f, true, new Vector3(0f, -2f, 2f), 1.2f);
		locom.speedParameter = "Speed";
		locom.turnParameter = "Direction";
		locom.turnSpeed = 120f;
		AnimatorState jump = State(c, "Jump System.JumpLeftFoot", 0.8f, false, new Vector3(0f, 1f, 3f), 0.9f);
		AnimatorState slide = State(c, "Slide System.Slide", 1f, false, new Vector3(0f, -2f, 4f), 0.6f);
		AnimatorState air = State(c, "Falling System.MiddleAir", 1f, true, new Vector3(0f, -6f, 0.5f), 1.2f);
		AnimatorState land = State(c, "Falling System.LandingLowLeftFoot", 0.4f, false, new Vector3(0f, -2f, 0f), 1.2f);
		AnimatorState die = State(c, "Base Layer.Die", 1.5f, false, new Vector3(0f, -2f, 0f), 1.2f);
		Go(idle, locom, 0f, Greater("Speed", 0.1f));
		Go(locom, idle, 0f, Less("Speed", 0.1f));
		foreach (AnimatorState s in new[] { idle, locom })
		{
			Go(s, jump, 0f, If("ForwardJump"));
			Go(s, slide, 0f, If("Slide"));
			Go(s, air, 0f, If("Falling"));
		}
		Go(jump, locom, 1f);
		Go(slide, locom, 1f);
		Go(air, land, 0f, If("Grounded"));
		Go(land, idle, 1f);
		Go(die, idle, 0f, IfNot("Dead"));
		c.anyStateTransitions.Add(new AnimatorTransition(die.name, If("Dead")));
		return c;
	}

	/// <summary>A door, closed until Abrir, then opening for two seconds and standing open.</summary>
	public static RuntimeAnimatorController Door()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		AnimatorState closed = c.AddState("Base Layer.Cerrada", 0);
		AnimatorState opening = c.AddState("Base Layer.Abrir", 0);
		opening.length = 2f;
		opening.loop = false;
		AnimatorState open = c.AddState("Base Layer.Abierta", 0);
		Go(closed, opening, 0f, If("Abrir"));
		Go(opening, open, 1f);
		return c;
	}

	/// <summary>A switch, off until Activo.</summary>
	public static RuntimeAnimatorController Switch()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		AnimatorState off = c.AddState("Base Layer.Desactivado", 0);
		AnimatorState on = c.AddState("Base Layer.Activado", 0);
		Go(off, on, 0f, If("Activo"));
		Go(on, off, 0f, IfNot("Activo"));
		return c;
	}

	/// <summary>An enemy standing idle.</summary>
	public static RuntimeAnimatorController Enemy()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Base Layer.Idle", 0);
		return c;
	}
}
