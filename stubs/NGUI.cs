/*
 * Stand-in for the NGUI plug-in, written for this project from what src/ calls. It is not the
 * plug-in itself: only the members the game scripts use, with plain behaviour.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>A callback stored as a target behaviour plus a method name and its parameters, run by reflection.</summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	/// <summary>Arguments of the method, in order; none calls the parameterless method.</summary>
	public Parameter[] parameters;

	/// <summary>One argument of the method.</summary>
	[Serializable]
	public class Parameter
	{
		public object value;

		public Parameter(object value) { this.value = value; }
	}

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>Calls the method named methodName on target with the parameters' values. False when nothing ran.</summary>
	public bool Execute()
	{
		if (!target || string.IsNullOrEmpty(methodName)) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		int count = parameters == null ? 0 : parameters.Length;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = Array.Find(t.GetMethods(flags), c => c.Name == methodName && c.GetParameters().Length == count);
			if (m == null) continue;
			try
			{
				m.Invoke(target, count == 0 ? null : Array.ConvertAll(parameters, p => p.value));
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
		Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + " with " + count + " parameters");
		return false;
	}

	/// <summary>Runs every delegate of the list in order; a null list or entry is skipped.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate d = list[i];
			if (d != null) d.Execute();
		}
	}
}

/// <summary>Scales its transform from "from" to "to" over duration seconds of unscaled time.</summary>
public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	int direction = 1;

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }

	void Play(int dir)
	{
		direction = dir;
		enabled = true;
	}

	void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		factor = Mathf.Clamp01(factor + direction * step);
		transform.localScale = Vector3.Lerp(from, to, factor);
		if ((direction > 0 && factor >= 1f) || (direction < 0 && factor <= 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>A clickable button; the host calls OnClick as a click would.</summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool state = true;

	public bool isEnabled
	{
		get { return enabled && state; }
		set { state = value; }
	}

	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>One edge anchor of a widget: the edge is placed at the target's position plus absolute.</summary>
[Serializable]
public class UIAnchorPoint
{
	public Transform target;
	public float absolute;
}

/// <summary>A text widget whose left and top edges (its pivot) may be anchored to transforms.</summary>
public class UILabel : MonoBehaviour
{
	public UIAnchorPoint leftAnchor = new UIAnchorPoint();
	public UIAnchorPoint topAnchor = new UIAnchorPoint();
	[SerializeField] string label = "";

	public string text
	{
		get { return label; }
		set { label = value ?? ""; }
	}

	/// <summary>Moves the label so its left edge and top edge sit on their anchor targets.</summary>
	public void ResetAndUpdateAnchors()
	{
		Vector3 p = transform.localPosition;
		Transform parent = transform.parent;
		if (leftAnchor.target)
			p.x = ToLocal(parent, leftAnchor.target.position).x + leftAnchor.absolute;
		if (topAnchor.target)
			p.y = ToLocal(parent, topAnchor.target.position).y + topAnchor.absolute;
		transform.localPosition = p;
	}

	static Vector3 ToLocal(Transform parent, Vector3 world)
	{
		return parent ? parent.InverseTransformPoint(world) : world;
	}
}

/// <summary>A bar filled to value, kept within 0..1.</summary>
public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float current;

	public float value
	{
		get { return current; }
		set { current = Mathf.Clamp01(value); }
	}
}

/// <summary>A widget that shows a texture.</summary>
public class UITexture : MonoBehaviour
{
}

public static class NGUITools
{
	/// <summary>Clones prefab under parent, keeping the prefab's local placement and taking parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		if (parent)
		{
			Transform t = go.transform;
			Vector3 pos = prefab ? prefab.transform.localPosition : Vector3.zero;
			Quaternion rot = prefab ? prefab.transform.localRotation : Quaternion.identity;
			Vector3 scale = prefab ? prefab.transform.localScale : Vector3.one;
			t.SetParent(parent.transform, false);
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
			go.layer = parent.layer;
		}
		return go;
	}
}
