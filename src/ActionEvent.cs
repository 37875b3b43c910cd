/*
 * Fires an EventDelegate when the animator's state time on LayerIndex meets an EventTimeRange
 * rule. SetupEvent binds the animator and layer and must run first, because Execute returns at
 * once without an animator. Execute is then called repeatedly and reads either the current or the
 * next state.
 */
using System;
using UnityEngine;

[Serializable]
public class EventTimeRange
{
    public float MinLimit;
    public ExecutionMode ExecuteMode;
    public float MinValue = 0.25f;
    public float MaxValue = 0.75f;
    public float MaxLimit = 1f;
    public float ExactValue = 0.5f;
}

[Serializable]
public class ActionEvent
{
    [HideInInspector]
    public bool
        executed;

    public EventDelegate Event;
    [ExecutionTimeSlider(0.0f, 1.0f, false, 600)]
    public EventTimeRange ExecTimeRange;

    [LeftSideBool]
    public bool ConditionsRequired;

    [Header("Event Reset Conditions")]
    public ICondition[] ResetConditions;

    public string Name = "Action Event";

    [HideInInspector]
    public Animator anim;

    [HideInInspector]
    public int
        LayerIndex;

    public void SetupEvent(Animator animator, int layerIndex)
    {
        this.anim = animator;
        this.LayerIndex = layerIndex;
    }

    public void Execute(bool useNextStateTime = false)
    {
        if (!this.anim)
        {
            return;
        }

	    AnimatorStateInfo animInfo = (useNextStateTime ? anim.GetNextAnimatorStateInfo(LayerIndex) : anim.GetCurrentAnimatorStateInfo(LayerIndex));

	    // Only the fractional part is kept, so looping states repeat the timing: 2.3 becomes 0.3.
	    var normalizedTime = animInfo.normalizedTime - (int)animInfo.normalizedTime;
	    var eventNormalizedTime = ExecTimeRange.ExactValue;

        switch (ExecTimeRange.ExecuteMode)
        {
            // AtTime is the only mode that checks executed, so it fires once and then stays silent
            // until something clears the flag. The other modes set the flag but fire on every call
            // where their test holds.
            case ExecutionMode.AtTime:
                if (eventNormalizedTime <= normalizedTime && !executed)
                {
                    Event.Execute();
                    executed = true;
                }
                break;
            case ExecutionMode.ContinuouslyAfterTime:
                // With ExactValue 0.5 and a time of 0.62, ContinuouslyAfterTime fires and
                // ContinuouslyBeforeTime doesn't. At exactly 0.5 neither of them fires, but AtTime
                // would.
                if (eventNormalizedTime < normalizedTime)
                {
                    Event.Execute();
                    executed = true;
                }
                break;
            case ExecutionMode.ContinuouslyBeforeTime:
                if (eventNormalizedTime > normalizedTime)
                {
                    Event.Execute();
                    executed = true;
                }
                break;
            case ExecutionMode.InsideRange:
                if (ExecTimeRange.MinValue <= normalizedTime && normalizedTime <= ExecTimeRange.MaxValue)
                {
                    Event.Execute();
                    executed = true;
                }
                break;
            case ExecutionMode.OutsideRange:
                if (normalizedTime < ExecTimeRange.MinValue || ExecTimeRange.MaxValue < normalizedTime)
                {
                    Event.Execute();
                    executed = true;
                }
                break;
            default:
                break;
        }
    }
}
