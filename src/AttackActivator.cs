/*
 * Sets and clears the Attacking flag on the assigned trap, and does nothing when no trap is
 * assigned.
 */
using UnityEngine;

public class AttackActivator : MonoBehaviour 
{
    public TrapsActivator Trap;

    public void ActivateAttack()
    {
        if (Trap)
        {
            Trap.Attacking = true;
        }
    }

    public void DeactivateAttack()
    {
        if (Trap)
        {
            Trap.Attacking = false;
        }
    }
}
