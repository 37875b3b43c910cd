/*
 * Stand-in for the engine's Mecanim animator, not the engine itself. The controller asset and
 * its clips are engine data, so the host gives the Animator a plain RuntimeAnimatorController:
 * layers of states (full names, length, looping), the transitions between them on parameter
 * conditions (also from any state), a root-motion velocity per state (scaled by a parameter and
 * turned by another) and constant curve values written to float parameters while a state plays.
 * Each frame, after Update, the animator takes the first transition whose conditions hold,
 * advances its states, writes the curves and moves the body: through its CharacterController
 * when it has one, else its transform.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

	public enum AnimatorConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		public float rotationWeight;

		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
		{
			this.positionXYZWeight = positionXYZWeight;
			this.rotationWeight = rotationWeight;
		}
	}

	public class AnimatorCondition
	{
		public string parameter;
		public AnimatorConditionMode mode;
		public float threshold;

		public AnimatorCondition(string parameter, AnimatorConditionMode mode, float threshold)
		{
			this.parameter = parameter;
			this.mode = mode;
			this.threshold = threshold;
		}
	}

	public class AnimatorTransition
	{
		/// <summary>Full name of the state it leads to.</summary>
		public string destination;
		/// <summary>Blend time in seconds.</summary>
		public float duration = 0.1f;
		/// <summary>When above zero, the source state's normalized time it waits for.</summary>
		public float exitTime;
		public List<AnimatorCondition> conditions = new List<AnimatorCondition>();

		public AnimatorTransition(string destination, params AnimatorCondition[] conditions)
		{
			this.destination = destination;
			this.conditions.AddRange(conditions);
		}
	}

	public class AnimatorState
	{
		/// <summary>Full name as the scripts hash it, e.g. "Layer.Machine.State".</summary>
		public string name;
		public int layer;
		public float length = 1f;
		public bool loop = true;
		/// <summary>Root motion in metres per second, in the body's own space.</summary>
		public Vector3 velocity;
		/// <summary>Float parameter that scales the velocity's horizontal part, when set.</summary>
		public string speedParameter;
		/// <summary>Float parameter times turnSpeed gives degrees per second about the up axis.</summary>
		public string turnParameter;
		public float turnSpeed;
		/// <summary>Curve values written to float parameters while the state plays.</summary>
		public Dictionary<string, float> curves = new Dictionary<string, float>();
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();

		public AnimatorState(string name, int layer)
		{
			this.name = name;
			this.layer = layer;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public List<string> layers = new List<string> { "Base Layer" };
		/// <summary>States; the first one of each layer is its default state.</summary>
		public List<AnimatorState> states = new List<AnimatorState>();
		/// <summary>Transitions taken from whatever state their destination's layer is in.</summary>
		public List<AnimatorTransition> anyStateTransitions = new List<AnimatorTransition>();
		/// <summary>Height of the body's centre of mass above the root.</summary>
		public float bodyHeight = 1f;

		public AnimatorState AddState(string name, int layer)
		{
			AnimatorState s = new AnimatorState(name, layer);
			states.Add(s);
			return s;
		}

		internal AnimatorState Find(int hash)
		{
			return states.Find(s => Animator.StringToHash(s.name) == hash);
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
		public int shortNameHash;
		public float normalizedTime;
		public float length;
		public bool loop;

		/// <summary>True for the state's full name ("Base Layer.Abrir") or its short name ("Abrir").</summary>
		public bool IsName(string name) { int hash = Animator.StringToHash(name); return hash == nameHash || hash == shortNameHash; }
	}

	public struct AnimatorTransitionInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		private class Layer
		{
			public AnimatorState current;
			public float time;
			public AnimatorState next;
			public float nextTime;
			public float transitionTime;
			public float transitionDuration;
		}

		private RuntimeAnimatorController controller;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, int> ints = new Dictionary<string, int>();
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private Layer[] layerStates = new Layer[0];
		private bool matching;
		private Vector3 matchPosition;
		private Quaternion matchRotation;
		private MatchTargetWeightMask matchMask;
		private float matchStart;
		private float matchEnd;

		public float speed = 1f;
		public bool applyRootMotion = true;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				Restart();
			}
		}

		public Vector3 bodyPosition
		{
			get { return transform.position + transform.up * (controller != null ? controller.bodyHeight : 0f); }
		}

		public bool isMatchingTarget { get { return matching; } }

		/// <summary>Stable hash of a state, transition or parameter name.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name) hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		public string GetLayerName(int layerIndex) { return controller.layers[layerIndex]; }

		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetFloat(string name, float value) { floats[name] = value; }

		/// <summary>Moves the parameter toward value, reaching about two thirds of the way in dampTime.</summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			floats[name] = dampTime <= 0f ? value : current + (value - current) * (1f - Mathf.Exp(-deltaTime / dampTime));
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = layerStates[layerIndex];
			return Info(l.current, l.time);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			Layer l = layerStates[layerIndex];
			return l.next == null ? new AnimatorStateInfo() : Info(l.next, l.nextTime);
		}

		public bool IsInTransition(int layerIndex) { return layerStates[layerIndex].next != null; }

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			Layer l = layerStates[layerIndex];
			if (l.next == null) return new AnimatorTransitionInfo();
			return new AnimatorTransitionInfo
			{
				nameHash = StringToHash(l.current.name + " -> " + l.next.name),
				normalizedTime = l.transitionTime / l.transitionDuration
			};
		}

		/// <summary>Jumps to a state, named in full or by its last part, from its start.</summary>
		public void Play(string stateName)
		{
			AnimatorState s = controller.states.Find(st => st.name == stateName || st.name.EndsWith("." + stateName));
			if (s != null) Play(StringToHash(s.name), -1, 0f);
		}

		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }

		/// <summary>Jumps to a state at a normalized time; layer -1 means the state's own layer.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			AnimatorState s = controller.Find(stateNameHash);
			if (s == null) return;
			Layer l = layerStates[layer < 0 ? s.layer : layer];
			l.current = s;
			l.time = normalizedTime * s.length;
			l.next = null;
		}

		/// <summary>Blends into a state over a duration given as a fraction of its length.</summary>
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
		{
			AnimatorState s = controller.Find(stateNameHash);
			if (s == null) return;
			Begin(layerStates[layer], s, transitionDuration * s.length);
			layerStates[layer].nextTime = normalizedTime * s.length;
		}

		/// <summary>
		/// Moves the root so that it reaches the target between the current state's normalized
		/// start and end times, in the mask's proportions.
		/// </summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
		{
			this.matchPosition = matchPosition;
			this.matchRotation = matchRotation;
			matchMask = weightMask;
			matchStart = startNormalizedTime;
			matchEnd = targetNormalizedTime;
			matching = true;
		}

		internal override void EngineAwake()
		{
			floats = new Dictionary<string, float>();
			ints = new Dictionary<string, int>();
			bools = new Dictionary<string, bool>();
			Restart();
		}

		private void Restart()
		{
			matching = false;
			int count = controller != null ? controller.layers.Count : 0;
			layerStates = new Layer[count];
			for (int i = 0; i < count; i++)
				layerStates[i] = new Layer { current = controller.states.Find(s => s.layer == i) };
		}

		private static AnimatorStateInfo Info(AnimatorState s, float time)
		{
			if (s == null) return new AnimatorStateInfo();
			return new AnimatorStateInfo { nameHash = StringToHash(s.name), shortNameHash = StringToHash(s.name.Substring(s.name.LastIndexOf('.') + 1)), normalizedTime = time / s.length, length = s.length, loop = s.loop };
		}

		private void Begin(Layer l, AnimatorState to, float duration)
		{
			l.next = to;
			l.nextTime = 0f;
			l.transitionTime = 0f;
			l.transitionDuration = Mathf.Max(duration, 0.0001f);
		}

		private bool Holds(AnimatorTransition t, Layer l)
		{
			if (t.exitTime > 0f && l.time / l.current.length < t.exitTime) return false;
			foreach (AnimatorCondition c in t.conditions)
			{
				float value = floats.ContainsKey(c.parameter) ? floats[c.parameter]
					: ints.ContainsKey(c.parameter) ? ints[c.parameter]
					: GetBool(c.parameter) ? 1f : 0f;
				bool holds = c.mode == AnimatorConditionMode.If ? value != 0f
					: c.mode == AnimatorConditionMode.IfNot ? value == 0f
					: c.mode == AnimatorConditionMode.Greater ? value > c.threshold
					: c.mode == AnimatorConditionMode.Less ? value < c.threshold
					: c.mode == AnimatorConditionMode.Equals ? value == c.threshold
					: value != c.threshold;
				if (!holds) return false;
			}
			return true;
		}

		/// <summary>The animator's own frame: transitions, time, curves and root motion.</summary>
		internal override void EngineUpdate()
		{
			if (controller == null) return;
			float dt = Time.deltaTime * speed;
			Vector3 velocity = Vector3.zero;
			float turn = 0f;
			for (int i = 0; i < layerStates.Length; i++)
			{
				Layer l = layerStates[i];
				if (l.current == null) continue;
				if (l.next == null)
				{
					List<AnimatorTransition> candidates = new List<AnimatorTransition>(l.current.transitions);
					candidates.AddRange(controller.anyStateTransitions);
					foreach (AnimatorTransition t in candidates)
					{
						AnimatorState to = controller.states.Find(s => s.name == t.destination);
						if (to != null && to.layer == i && to != l.current && Holds(t, l))
						{
							Begin(l, to, t.duration);
							break;
						}
					}
				}
				float weight = 0f;
				l.time += dt;
				if (l.next != null)
				{
					l.nextTime += dt;
					l.transitionTime += dt;
					weight = Mathf.Clamp01(l.transitionTime / l.transitionDuration);
					if (weight >= 1f)
					{
						l.current = l.next;
						l.time = l.nextTime;
						l.next = null;
						weight = 0f;
					}
				}
				if (!l.current.loop) l.time = Mathf.Min(l.time, l.current.length);
				Apply(l.current, 1f - weight, ref velocity, ref turn, l.next != null);
				if (l.next != null) Apply(l.next, weight, ref velocity, ref turn, true);
				if (i == 0) MoveBody(velocity * dt, turn * dt, l);
			}
		}

		private void Apply(AnimatorState s, float weight, ref Vector3 velocity, ref float turn, bool blended)
		{
			float scale = string.IsNullOrEmpty(s.speedParameter) ? 1f : GetFloat(s.speedParameter);
			velocity += new Vector3(s.velocity.x * scale, s.velocity.y, s.velocity.z * scale) * weight;
			if (!string.IsNullOrEmpty(s.turnParameter)) turn += GetFloat(s.turnParameter) * s.turnSpeed * weight;
			foreach (KeyValuePair<string, float> curve in s.curves)
				floats[curve.Key] = blended && weight < 1f ? Mathf.Lerp(GetFloat(curve.Key), curve.Value, weight) : curve.Value;
		}

		private void MoveBody(Vector3 localDelta, float degrees, Layer l)
		{
			if (!applyRootMotion) return;
			Vector3 delta = transform.rotation * localDelta;
			if (matching)
			{
				float progress = l.time / l.current.length;
				if (progress >= matchStart)
				{
					float f = matchEnd > progress ? Mathf.Clamp01(Time.deltaTime * speed / ((matchEnd - progress) * l.current.length)) : 1f;
					Vector3 toTarget = matchPosition - transform.position;
					delta = Vector3.Scale(toTarget * f, matchMask.positionXYZWeight) + Vector3.Scale(delta, Vector3.one - matchMask.positionXYZWeight);
					transform.rotation = Quaternion.Slerp(transform.rotation, matchRotation, f * matchMask.rotationWeight);
					if (f >= 1f) matching = false;
				}
			}
			if (degrees != 0f) transform.Rotate(0f, degrees, 0f, Space.World);
			CharacterController cc = GetComponent<CharacterController>();
			if (cc != null && cc.enabled) cc.Move(delta);
			else transform.position += delta;
		}
	}
}
