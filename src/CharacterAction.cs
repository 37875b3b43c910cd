/*
 * Wraps one Animator state on one layer as an action that the owning character logic drives each
 * tick: ConditionsApply decides when to call Execute, ExecuteEvents runs the attached
 * ActionEvents, and FinishConditionsApply decides when to call Finish. Start must run first,
 * because it builds the state's path hash and hands the Animator, the layer and the character
 * transform to the events and conditions. Execute writes each MecanimTransition's enter value and
 * can force the state with CrossFade or Play. Finish writes the exit values and clears the event
 * flags, either at once or from a coroutine that waits until the animator has left the state. The
 * executed, Running, eventsReseted and continuousResetActive flags carry this progress from one
 * call to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterAction
{
    /// <summary>
    /// Joined with LayerName as "Layer.State" before hashing, so it must be the state's name inside
    /// that layer; for example, "Base Layer" and "Attack" hash "Base Layer.Attack".
    /// </summary>
    public string StateName;
    public int LayerIndex;
    /// <summary>
    /// If cleared in the inspector, it is filled in during SetupAnimState from the Animator's layer
    /// name at LayerIndex.
    /// </summary>
    public string LayerName = "Base Layer";
    /// <summary>
    /// Compared against nameHash of the current or next state in IsActive and in both transition
    /// checks.
    /// </summary>
    private int animatorStateId; // ID of the mecanim state
    /// <summary>
    /// A scratch copy that Execute and each state check overwrite; it holds whatever the latest of
    /// those calls read.
    /// </summary>
    private AnimatorStateInfo animInfo;
    /// <summary>
    /// Execute sets it equal to executed, and ApplyMecanimExitVars clears it along with executed.
    /// </summary>
    public bool Running;
    public bool Enabled = true;
    /// <summary>
    /// True from Execute until ApplyMecanimExitVars; while it is set, further Execute calls neither
    /// reapply parameters nor restart the state.
    /// </summary>
    [HideInInspector]
    public bool executed;
    /// <summary>
    /// True once every ActionEvent flag has been cleared; Execute sets it false, so the next run's
    /// events start fresh only after a reset.
    /// </summary>
    public bool eventsReseted = true;

	/// <summary>
	/// Supplies the Animator when none is assigned, the transform handed to conditions, and the
	/// host for the reset coroutine.
	/// </summary>
	[Header("Optional")]
    public ICharacterLogic Logic;
    public Animator Animator;
	public MecanimTransition[] MecanimTransitions;
    /// <summary>
    /// None only writes parameters and leaves the state change to the controller's own transitions;
    /// CrossFade blends into the state; Play jumps to its start.
    /// </summary>
    public ForceMode ForceMethod;

    /// <summary>
    /// When false, every Animator call is skipped: Execute only sets the flags, and
    /// CanExecuteEvents always returns true.
    /// </summary>
    [Header("Mecanim Settings"), Tooltip("Uncheck to optimize by avoiding undesired calls to the Animator class.")]
    public bool IsMecanimAction = true;
    /// <summary>
    /// Passed to Animator.CrossFade, which reads it as a fraction of the state's length rather than
    /// in seconds; the other ForceMethod values do not use it.
    /// </summary>
    [PropertyMargin(140)]
    public float TransitionDuration = 0.25f;

    /// <summary>
    /// These gate Execute; when the array is empty or holds only null entries, the result is
    /// CanExecuteWithoutConditions.
    /// </summary>
    [Header("Conditions Settings")]
    public ICondition[] Conditions;
    public ICondition[] FinishConditions;
    public ICondition[] ConditionsToReset;
    [LeftSideBool]
    public bool CanExecuteWithoutConditions = true;
    /// <summary>
    /// True while a ResetEventsContinuously coroutine is pending, so Finish starts at most one and
    /// Execute knows to cut it short.
    /// </summary>
    private bool continuousResetActive;
    /// <summary>
    /// The pending ResetEventsContinuously coroutine, kept so that StopResetActionEvents stops it.
    /// </summary>
    private Coroutine resetCoroutine;

    [Header("Events Settings")]
    public List<ActionEvent> ActionEvents = new List<ActionEvent>();

    public void Start()
    {
        SetupAnimState();
    }

    /// <summary>
    /// Called from Start; it must run before any state check, because animatorStateId is only set
    /// here.
    /// </summary>
    public void SetupAnimState()
    {
        // An Animator assigned directly wins; otherwise it is taken from Logic.
        if (Animator == false && Logic != false)
        {
            // Get Animator reference
            Animator = Logic.Animator;
        }

        if (Animator)
        {
            // Get layer's name if LayerName is empty
            if (LayerName == string.Empty)
            {
                this.LayerName = Animator.GetLayerName(LayerIndex);
            }

            // Pre-compute the animator's state ID
            this.animatorStateId = Animator.StringToHash(LayerName + "." + StateName);
        }

        // Set up each action event with the animator and layer
        foreach (ActionEvent actionEvent in ActionEvents)
        {
            // Runs even without an Animator, in which case each event is set up with a null one.
            actionEvent.SetupEvent(Animator, LayerIndex);
        }

        // Transfer collider info to conditions
        if (Logic != false)
        {
            // Conditions get the character transform only when Logic and its thisTransform are
            // both set; ClearAllConditionsColliders hands them null again on Finish.
            Transform charTf = Logic.thisTransform;
            if (charTf)
            {
                foreach (ICondition cond in Conditions)
                {
                    if (cond && cond.RequiresTransform)
                    {
                        cond.UpdateTransform(charTf);
                    }
                }

                foreach (ICondition cond in FinishConditions)
                {
                    if (cond && cond.RequiresTransform)
                    {
                        cond.UpdateTransform(charTf);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Executes the action, applies all its Mecanim parameter changes if animator is present.
    ///  Setups the action as enetered.
    /// </summary>
    public void Execute()
    {
        // On a fresh run, clear the flags left by the previous one: a pending reset coroutine is
        // stopped and the reset is done now; otherwise an unfinished reset is done without
        // checking ConditionsToReset.
        if (executed == false)
        {
            if (continuousResetActive)
            {
                StopResetActionEvents();
                ResetActionEvents(false);
            }
            else if (eventsReseted == false)
            {
                ResetActionEvents(false);
            }
        }

        // Non-Mecanim actions only mark themselves as running, whether or not an Animator is
        // present.
        if (IsMecanimAction == false && Enabled)
        {
            this.executed = true;
            Running = executed;
            this.eventsReseted = false;
            return;
        }

        if (Animator && Enabled)
        {
            // animInfo is refreshed even when the early return below follows.
            animInfo = Animator.GetCurrentAnimatorStateInfo(LayerIndex);
            if (executed) { return; }

            switch (ForceMethod)
            {
                case ForceMode.None:
                    ApplyMecanimEnterVars();
                    executed = true;
                    break;
                case ForceMode.CrossFade:
                    ApplyMecanimEnterVars();
                    // A time offset of 0 starts the target state from its beginning.
                    Animator.CrossFade(animatorStateId, TransitionDuration, LayerIndex, 0f);
                    executed = true;
                    break;
                case ForceMode.Play:
                    ApplyMecanimEnterVars();
                    Animator.Play(animatorStateId, LayerIndex, 0f);
                    executed = true;
                    break;
                // Any other ForceMethod value marks the action as executed without touching the
                // Animator.
                default:
                    executed = true;
                    break;
            }

            Running = executed;
            this.eventsReseted = false;
        }
    }

    /// <summary>
    /// Needs both an Animator and an earlier Execute; without an Animator, Finish leaves executed
    /// set, even for a non-Mecanim action.
    /// </summary>
    public void Finish()
    {
        if (Animator && executed)
        {
            // Clear this action's mecanim variables
            ApplyMecanimExitVars();

            // ApplyMecanimExitVars has already cleared executed and Running at this point.
            if (eventsReseted == false)
            {
                // The reset happens at once, subject to ConditionsToReset, unless the animator is
                // still leaving this state; in that case one coroutine waits for the transition
                // and resets afterwards, skipping ConditionsToReset.
                if (IsMecanimAction == false || IsActive() == false || IsInTransitionOut() == false)
                {
                    ResetActionEvents();
                }
                else if (continuousResetActive == false)
                {
                    continuousResetActive = true;
                    TryResetActionEvents();
                }
            }

            ClearAllConditionsColliders();
        }
    }

    /// <summary>
    /// Evaluates the action's own Conditions and passes the result on.
    /// </summary>
    public void ExecuteEvents()
    {
        if (Enabled == false) return;

        ExecuteEvents(ConditionsApply());
    }

    /// <summary>
    /// Events marked ConditionsRequired run only when validConditions is true; the others run on
    /// every call. Each event is told whether the animator is moving into this state.
    /// </summary>
    public void ExecuteEvents(bool validConditions)
    {
        if (Enabled == false) return;

        // Check if is in transition to the current state, this happens when an event can override some state vars.
        // In this case the event shouldn't execute and wait until the transition finishes.
        bool isInTransitionToState = IsInTransitionIn();

        // Check if conditions for resetting the events apply
        bool applyConditionsToReset = CanResetEvents();

        // Per-event ResetConditions are consulted only when the action-level ConditionsToReset
        // pass, and an event with an empty ResetConditions array is not re-armed here.
        foreach (ActionEvent actionEvent in ActionEvents)
        {
            // Reset events
            if (applyConditionsToReset && actionEvent.ResetConditions.Length > 0)
            {
                if (CheckConditions(actionEvent.ResetConditions, false))
                {
                    actionEvent.executed = false;
                }
            }

            // Execute events
            if (!actionEvent.ConditionsRequired || validConditions)
            {
                actionEvent.Execute(isInTransitionToState);
            }
        }
    }

    /// <summary>
    /// Checks if the animator is currently in this action's state
    /// </summary>
    /// <returns></returns>
    public bool IsActive()
    {
        if (Animator == false) return false;

        animInfo = Animator.GetCurrentAnimatorStateInfo(LayerIndex);
        // nameHash is the full-path hash, which is why animatorStateId includes the layer name.
        return animInfo.nameHash == animatorStateId;
    }

    /// <summary>
    /// Returns true if any transition is active and is next to this action's state
    /// </summary>
    /// <returns></returns>
    public bool IsInTransitionIn()
    {
        if (Animator == false || Animator.IsInTransition(LayerIndex) == false) return false;

        animInfo = Animator.GetNextAnimatorStateInfo(LayerIndex);
        // Reads the next state, so this is true while the animator blends toward this action's
        // state.
        return animInfo.nameHash == animatorStateId;
    }

    /// <summary>
    /// Returns true if any transition is active and is in the current of this action's state
    /// </summary>
    /// <returns></returns>
    public bool IsInTransitionOut()
    {
        if (Animator == false || Animator.IsInTransition(LayerIndex) == false) return false;

        animInfo = Animator.GetCurrentAnimatorStateInfo(LayerIndex);
        // Reads the current state during a transition, so this is true while the animator blends
        // away from this state.
        return animInfo.nameHash == animatorStateId;
    }

    public bool IsInTransition()
    {
        if (Animator == false) return false;
        return Animator.IsInTransition(LayerIndex);
    }

    public bool CanExecuteEvents()
    {
        // Non-Mecanim actions may always run their events; Mecanim actions only while their state
        // is current.
        return IsMecanimAction == false || IsActive();
    }

    public bool CanResetEvents()
    {
        if (ConditionsToReset.Length > 0)
        {
            // With default false, an array that holds only null entries yields false here, unlike
            // Conditions.
            return CheckConditions(ConditionsToReset, false);
        }
        return true;
    }

    public void TryResetActionEvents()
    {
        // This class is not a MonoBehaviour, so the coroutine needs a host: Logic if it is set,
        // otherwise the first MonoBehaviour on the PlayerManager singleton's object.
        if (Logic)
        {
            resetCoroutine = Logic.StartCoroutine(ResetEventsContinuously());
        }
        else
        {
            MonoBehaviour host = Singleton<PlayerManager>.Instance.transform.GetComponent<MonoBehaviour>();
            resetCoroutine = host.StartCoroutine(ResetEventsContinuously());
        }
    }

    public void StopResetActionEvents()
    {
        // Uses the same host choice as TryResetActionEvents.
        if (Logic)
        {
            Logic.StopCoroutine(resetCoroutine);
        }
        else
        {
            MonoBehaviour host = Singleton<PlayerManager>.Instance.transform.GetComponent<MonoBehaviour>();
            host.StopCoroutine(resetCoroutine);
        }
        continuousResetActive = false;
    }

    public IEnumerator ResetEventsContinuously()
    {
        // Polls once at the end of each frame while the state is current or being left; it stops
        // early if the animator turns back into the state or the events were reset elsewhere.
        while (IsInTransitionOut() || IsActive())
        {
            if (IsInTransitionIn() || eventsReseted)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        // This reset skips ConditionsToReset, and the flag is then cleared so a later Finish can
        // start a new wait.
        if (eventsReseted == false)
        {
            ResetActionEvents(false);
        }
        continuousResetActive = false;
        yield return null;
    }

    public void ResetActionEvents(bool checkResetConditions = true)
    {
        // With checkResetConditions true, a failing ConditionsToReset leaves every event flag and
        // eventsReseted as they were.
        if (checkResetConditions && !CanResetEvents()) return;

        foreach (ActionEvent actionEvent in ActionEvents)
        {
            actionEvent.executed = false;
        }
        eventsReseted = true;
    }

    /// <summary>
    /// Class-called function that applies all this action's mecanim variables using its enter values.
    /// </summary>
    public void ApplyMecanimEnterVars()
    {
        if (IsMecanimAction == false) return;

        // Each transition writes the enter value that matches its ParameterType; other parameter
        // types are skipped.
        foreach (MecanimTransition mecTr in MecanimTransitions)
        {
            switch (mecTr.EnterParameter.ParameterType)
            {
                case ParameterType.Bool:
                    this.Animator.SetBool(mecTr.VariableName, mecTr.EnterParameter.BoolValue);
                    break;
                case ParameterType.Float:
                    this.Animator.SetFloat(mecTr.VariableName, mecTr.EnterParameter.FloatValue);
                    break;
                case ParameterType.Integer:
                    this.Animator.SetInteger(mecTr.VariableName, mecTr.EnterParameter.IntegerValue);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Class-called function that applies all this action's mecanim variables using its exit values.
    /// </summary>
    public void ApplyMecanimExitVars()
    {
        // These are cleared before the IsMecanimAction check, so non-Mecanim actions also end
        // here.
        executed = false;
        Running = false;

        if (IsMecanimAction == false) return;

        foreach (MecanimTransition mecTr in MecanimTransitions)
        {
            // Transitions with ApplyExitVars turned off keep the value that Execute wrote.
            if (mecTr.ApplyExitVars == false) continue;

            switch (mecTr.ExitParameter.ParameterType)
            {
                case ParameterType.Bool:
                    this.Animator.SetBool(mecTr.VariableName, mecTr.ExitParameter.BoolValue);
                    break;
                case ParameterType.Float:
                    this.Animator.SetFloat(mecTr.VariableName, mecTr.ExitParameter.FloatValue);
                    break;
                case ParameterType.Integer:
                    this.Animator.SetInteger(mecTr.VariableName, mecTr.ExitParameter.IntegerValue);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Check if this action conditions apply
    /// </summary>
    /// <returns></returns>
    public bool ConditionsApply()
    {
        return CheckConditions(Conditions, CanExecuteWithoutConditions);
    }

    /// <summary>
    /// Check if this action conditions to finish apply
    /// </summary>
    /// <returns></returns>
    public bool FinishConditionsApply()
    {
        return CheckConditions(FinishConditions, false);
    }

    /// <summary>
    /// Checks all conditions in the specified array, and informs true if all array's
    ///  conditions apply. If an exclusive one is found and its applies to the situation, returns true.
    /// </summary>
    /// <param name="conditionArray"></param>
    /// <param name="defaultIfEmpty"></param>
    /// <returns></returns>
    public static bool CheckConditions(ICondition[] conditionArray, bool defaultIfEmpty = true)
    {
        // Null entries are skipped. A passing exclusive condition returns true at once, and a
        // failing exclusive one is ignored. A failing non-exclusive one makes the result false for
        // good, because condOk then blocks later passes. For example, [A plain true, B plain
        // false] gives false; [A exclusive false, B plain true] gives true; [A plain false, B
        // exclusive true] gives true. An empty or all-null array, or one holding only failing
        // exclusives, gives defaultIfEmpty.
        bool condOk = true;
        bool condReturn = defaultIfEmpty;

        foreach (ICondition cond in conditionArray)
        {
            if (cond)
            {
                // Each evaluated result is stored on its condition; entries after an early
                // exclusive return keep their previous ReturnValue.
                cond.ReturnValue = cond.CheckCondition();
                if (cond.ReturnValue)
                {
                    if (cond.IsExclusive)
                    {
                        return true;
                    }
                    else
                    {
                        if (condOk)
                        {
                            condReturn = true;
                        }
                    }
                }
                else
                {
                    // Force this group to fail only if the fail condition is not exclusive
                    if (cond.IsExclusive == false)
                    {
                        condOk = false;
                        condReturn = false;
                    }
                }
            }
        }
        return condReturn;
    }

    /// <summary>
    /// Reverses the transform hand-off done in SetupAnimState.
    /// </summary>
    private void ClearAllConditionsColliders()
    {
        foreach (ICondition cond in Conditions)
        {
            if (cond && cond.RequiresTransform)
            {
                cond.UpdateTransform(null);
            }
        }

        foreach (ICondition cond in FinishConditions)
        {
            if (cond && cond.RequiresTransform)
            {
                cond.UpdateTransform(null);
            }
        }
    }

} // CharacterAction
