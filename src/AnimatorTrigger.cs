/*
 * Sets configured Animator parameters when a collider enters the trigger and sets their exit
 * values when it leaves. Each event first picks the Animator, from the collider's object or from
 * ObjectAnimator. It applies values only when tag filtering is off or the collider's tag matches
 * ColliderTag. A parameter with an empty name is skipped, so any mix of bool, float and int
 * parameters can be driven.
 */
using UnityEngine;

public class AnimatorTrigger : MonoBehaviour 
{
    public bool GrabAnimatorFromCollider = true;
    public GameObject ObjectAnimator;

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

    public bool ShowDebbugMessage;

    /// <summary>
    /// Re-resolved by GrabAnimatorComponent on each enter and exit, before the tag check.
    /// </summary>
    Animator animator;

    void Start()
    {
	    if (ObjectAnimator)
        {
            animator = ObjectAnimator.GetComponent<Animator>();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (ShowDebbugMessage)
	    {
            Debug.Log("Object enter: " + col.name);
	    }

        GrabAnimatorComponent(col);

            if (!EnableTriggerByTag)
            {
                UpdateAnimatorVariablesEnter();
            }
            else if (col.tag == ColliderTag)
	        {
		        UpdateAnimatorVariablesEnter();
	        }
        
    }

    void OnTriggerExit(Collider col)
    {
        if (ShowDebbugMessage)
	    {
            Debug.Log("Object exit: " + col.name);
	    }

        GrabAnimatorComponent(col);

            if (!EnableTriggerByTag)
            {
                UpdateAnimatorVariablesExit();
            }
            else if (col.tag == ColliderTag)
	        {
		        UpdateAnimatorVariablesExit();
	        }
        

    }

    void GrabAnimatorComponent(Collider col)
    {
        // Reads the Animator on the collider's own GameObject. This can be null, and the update
        // methods then do nothing.
        if (GrabAnimatorFromCollider)
	    {
            animator = col.GetComponent<Animator>();
	    }
        else if (ObjectAnimator)
        {
            animator = ObjectAnimator.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Example: BoolVariable "Open" with BoolValueEnter true and BoolValueExit false sets Open true
    /// on entry and false on exit.
    /// </summary>
    void UpdateAnimatorVariablesEnter()
    {
        if (animator)
	    {
            if(BoolVariable != string.Empty)
            {
                animator.SetBool(BoolVariable, BoolValueEnter);
            }

            if(FloatVariable != string.Empty)
            {
                animator.SetFloat(FloatVariable, FloatValueEnter);
            }

            if(IntVariable != string.Empty)
            {
                animator.SetInteger(IntVariable, IntValueEnter);
            }

            if (ShowDebbugMessage)
            {
                Debug.Log("Enter variables applied to object: " + animator.name);
            }
	    }
    }

    void UpdateAnimatorVariablesExit()
    {
        if (animator)
        {
	        if(BoolVariable != string.Empty)
            {
                animator.SetBool(BoolVariable, BoolValueExit);
            }

            if(FloatVariable != string.Empty)
            {
                animator.SetFloat(FloatVariable, FloatValueExit);
            }

            if(IntVariable != string.Empty)
            {
                animator.SetInteger(IntVariable, IntValueExit);
            }

            if (ShowDebbugMessage)
            {
                Debug.Log("Exit variables applied to object: " + animator.name);
            }
	    }
    }

}
