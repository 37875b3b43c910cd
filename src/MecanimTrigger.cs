/*
 * Drives a CharacterAction from trigger events. An entry with the matching tag, or any collider
 * when EnableTriggerByTag is off, binds the animator and the condition transforms, restarts time
 * conditions and executes the action if its conditions hold. While the action runs, Update
 * finishes it once its finish conditions apply and otherwise runs its events each frame. Leaving
 * the trigger can also finish it, and finishing disables and resets every time condition.
 */
using UnityEngine;

public class MecanimTrigger : MonoBehaviour {

	public CharacterAction Action;

	[LeftSideBool]
	public bool TryExecuteWhileStay;

	[LeftSideBool]
	public bool ShowDebugMessage;

	[LeftSideBool]
	public bool GrabAnimatorFromCollider = true;

	[LeftSideBool]
	public bool EnableTriggerByTag = true;

	public string ColliderTag = "Player";

	[LeftSideBool]
	public bool FinishAtExitTrigger = true;

	private Collider currentCollider;

	void Update()
	{
		// Runs every frame regardless of contacts, so a running action can finish from its own
		// conditions even if the collider never exits.
		if (Action.Running)
		{
			if (Action.FinishConditionsApply())
			{
				FinishAction();
			}
			else
			{
				Action.ExecuteEvents();
			}
		}
	}

	void OnTriggerStay(Collider col)
	{
		if (TryExecuteWhileStay)
		{
			if (ShowDebugMessage)
			{
				Debug.Log("Object stay: " + col.name);
			}

			// This path does not check Enabled or Running and does not restart timers; it calls
			// Execute on every stay step where the conditions apply.
			if (!EnableTriggerByTag || col.tag == ColliderTag)
			{
				SetupAnim(col);

				if (Action.ConditionsApply())
				{
					Action.Execute();
				}
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (!EnableTriggerByTag || col.tag == ColliderTag)
		{
			// A disabled or already running action ignores new entries.
			if (Action.Enabled == false || Action.Running) { return; }

			if (ShowDebugMessage)
			{
				Debug.Log("Checking conditions in action " + Action.StateName + " for object: " + col.name);

				Debug.Log("Action state -> Enabled: " + Action.Enabled + " Running: " + Action.Running);
			}

			// SetupAnim must come first because SetupConditions reads currentCollider, which
			// SetupAnim sets.
			SetupAnim(col);
			SetupConditions();

			if (Action.ConditionsApply())
			{
				if (ShowDebugMessage)
				{
					Debug.Log("Executing action " + Action.StateName + " for object: " + col.name);
				}

				Action.Execute();
			}
			else
			{
				// This log is written even when ShowDebugMessage is off.
				Debug.Log("Action " + Action.StateName + " not executed, object: " + col.name + ". Conditions do not apply.");
			}
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (!FinishAtExitTrigger) { return; }

		if (ShowDebugMessage)
		{
			Debug.Log("Object exit: " + col.name);
		}

		if (!EnableTriggerByTag || col.tag == ColliderTag)
		{
			SetupAnim(col);

			if (Action.Running)
			{
				FinishAction();
			}
		}
	}

	void SetupAnim(Collider col)
	{
		// When this is off, Action.Animator keeps whatever was assigned before.
		if (GrabAnimatorFromCollider)
		{
			Action.Animator = col.GetComponent<Animator>();
		}

		Action.SetupAnimState();

		currentCollider = col;
	}

	void FinishAction()
	{
		if (ShowDebugMessage)
		{
			Debug.Log("Finishing action " + Action.StateName + " for object: " + currentCollider.name);
		}

		Action.Finish(); 

		StopTimeConditions();
	}

	void SetupConditions()
	{
		if (currentCollider)
		{
			if (ShowDebugMessage)
			{
				Debug.Log("Setting colliders to conditions and re-starting timers.");
			}

			var tr = currentCollider.transform;
			foreach (var condition in Action.Conditions)
			{
				if (condition.RequiresTransform)
					condition.UpdateTransform(tr);

				// Timers in both condition lists start from zero at each accepted entry.
				var tc = condition as TimeCondition;
				if (tc)
				{
					tc.TimerEnabled = true;
					tc.RestartTimer();
				}
			}

			foreach (var condition in Action.FinishConditions)
			{
				if (condition.RequiresTransform)
					condition.UpdateTransform(tr);

				var tc = condition as TimeCondition;
				if (tc)
				{
					tc.TimerEnabled = true;
					tc.RestartTimer();
				}
			}
		}
	}

	/// <summary>
	/// Disabling and then restarting leaves every timer stopped at zero for the next entry.
	/// </summary>
	void StopTimeConditions()
	{
		if (ShowDebugMessage)
		{
			Debug.Log("Disabling timers");
		}

		foreach (var condition in Action.Conditions)
		{
			var tc = condition as TimeCondition;
			if (tc)
			{
				tc.TimerEnabled = false;
				tc.RestartTimer();
			}
		}

		foreach (var condition in Action.FinishConditions)
		{
			var tc = condition as TimeCondition;
			if (tc)
			{
				tc.TimerEnabled = false;
				tc.RestartTimer();
			}
		}
	}
}
