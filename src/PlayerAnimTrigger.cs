/*
 * Sets the SlideHill and SlideHillJump bools on this object's Animator when it enters a collider
 * that carries AnimatorTriggerExtended, and clears both on exit.
 */
using UnityEngine;

public class PlayerAnimTrigger : MonoBehaviour {

    Animator animator;

    void Start()
    {
        // The Animator must be on this same object; it is looked up once.
        animator = GetComponent<Animator>();
    }

	void OnTriggerEnter (Collider col) {
        var trigger = col.GetComponent<AnimatorTriggerExtended>();

        if (trigger)
        {
            animator.SetBool("SlideHill", true);
            animator.SetBool("SlideHillJump", true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        var trigger = col.GetComponent<AnimatorTriggerExtended>();

        if (trigger)
        {
            animator.SetBool("SlideHill", false);
            animator.SetBool("SlideHillJump", false);
        }
    }
}
