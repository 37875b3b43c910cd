/*
 * Sets Animator parameters on enter and exit like AnimatorTrigger, and adds a timer that can apply
 * the exit values a fixed time after entry. OnTriggerEnter remembers the matching collider. While
 * one is remembered and ApplyExitVarsAfterEnterTime is on, Update counts time, then looks up the
 * Animator again for that collider, sets the exit values and forgets it. ApplyExitVarsByTimeOnly
 * makes OnTriggerExit ignore leaving, so exit values come only from the timer.
 */
using UnityEngine;

public class AnimatorTriggerExtended : MonoBehaviour
{
    public GameObject ObjectAnimator;

    [LeftSideBool]
    public bool GrabAnimatorFromCollider = true;
    public bool EnableTriggerByTag = true;

    public string ColliderTag = "Player";

    public string BoolVariable;
    public bool BoolValueEnter = true;
    public bool BoolValueExit;

    public string FloatVariable;
    public float FloatValueEnter;
    public float FloatValueExit;

    public string IntVariable;
    public int IntValueEnter;
    public int IntValueExit;

    [LeftSideBool]
    public bool ApplyExitVarsAfterEnterTime;
    [LeftSideBool]
    public bool ApplyExitVarsByTimeOnly;
    public float EnterTime = 0.75f;

    public bool ShowDebugMessage;

    Animator animator;

    /// <summary>
    /// Set on a matching entry and cleared when the timer fires; Update counts time only while it
    /// is set.
    /// </summary>
    Collider grabbedCollider;
    float timeAfterEntered;

    void Start()
    {
        if (ObjectAnimator)
        {
            animator = ObjectAnimator.GetComponent<Animator>();
        }
    }

    void Update()
    {
        if (ApplyExitVarsAfterEnterTime && grabbedCollider)
        {
            timeAfterEntered += Time.deltaTime;
            // Example: with EnterTime 0.75 at about 60 frames per second, exit values are applied
            // roughly 45 frames after entry. A second entry does not reset the timer, so it keeps
            // counting from the first.
            if (timeAfterEntered >= EnterTime)
            {
                if (ShowDebugMessage)
                {
                    Debug.Log("Time has passed, applying exit vars.");
                }

                GrabAnimatorComponent(grabbedCollider);

                UpdateAnimatorVariablesExit();

                grabbedCollider = null;
                timeAfterEntered = 0.0f;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (ShowDebugMessage)
        {
            Debug.Log("Object enter: " + col.name);
        }

        GrabAnimatorComponent(col);

        if (!EnableTriggerByTag || col.tag == ColliderTag)
        {
            UpdateAnimatorVariablesEnter();

            grabbedCollider = col;
        }
    }

    void OnTriggerExit(Collider col)
    {
        // When this is set and ApplyExitVarsAfterEnterTime is off, the exit values are never
        // applied.
        if (ApplyExitVarsByTimeOnly)
        {
            return;
        }

        if (ShowDebugMessage)
        {
            Debug.Log("Object exit: " + col.name);
        }

        GrabAnimatorComponent(col);

        if (!EnableTriggerByTag || col.tag == ColliderTag)
        {
            UpdateAnimatorVariablesExit();
        }
    }

    void GrabAnimatorComponent(Collider col)
    {
        if (GrabAnimatorFromCollider)
        {
            animator = col.GetComponent<Animator>();
        }
        else if (ObjectAnimator)
        {
            animator = ObjectAnimator.GetComponent<Animator>();
        }
    }

    void UpdateAnimatorVariablesEnter()
    {
        if (animator)
        {
            if (BoolVariable != string.Empty)
            {
                animator.SetBool(BoolVariable, BoolValueEnter);
            }

            if (FloatVariable != string.Empty)
            {
                animator.SetFloat(FloatVariable, FloatValueEnter);
            }

            if (IntVariable != string.Empty)
            {
                animator.SetInteger(IntVariable, IntValueEnter);
            }

            if (ShowDebugMessage)
            {
                Debug.Log("Enter variables applied to object: " + animator.name);
            }
        }
    }

    void UpdateAnimatorVariablesExit()
    {
        if (animator)
        {
            if (BoolVariable != string.Empty)
            {
                animator.SetBool(BoolVariable, BoolValueExit);
            }

            if (FloatVariable != string.Empty)
            {
                animator.SetFloat(FloatVariable, FloatValueExit);
            }

            if (IntVariable != string.Empty)
            {
                animator.SetInteger(IntVariable, IntValueExit);
            }

            if (ShowDebugMessage)
            {
                Debug.Log("Exit variables applied to object: " + animator.name);
            }
        }
    }
}
