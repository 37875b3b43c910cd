/*
 * Steers a character over the navigation mesh by setting the NavMeshAgent destination to its
 * target, its sentry post or the player, stops it in place, and turns it toward its target over
 * RotationTime.
 */
using UnityEngine;

public class NavCharacterLogic : CharacterLogicGeneral
{
    private Transform player;
    public NavMeshAgent NavAgent;

    private float currentTime = 0;
    public float RotationTime = 1.5f;

    void Start ()
    {
        if (NavAgent == null)
        {
            NavAgent = GetComponent<NavMeshAgent>();
        }
        // The player transform is read once here; UpdateDestinationToPlayer uses this cached
        // value.
        player = Singleton<PlayerManager>.Instance.Player;
        StartLogic();
    }

    public void UpdateDestination(Transform destination)
    {
        if (destination == null || NavAgent == null)
        {
            return;
        }
        NavAgent.destination = destination.position;
    }

    public void UpdateDestinationToTarget()
    {
        UpdateDestination(Character.Target);
    }

    public void UpdateDestinationToSentryPost()
    {
        UpdateDestination(Character.SentryPost);
    }

    public void UpdateDestinationToPlayer()
    {
        if (player == null || NavAgent == null)
        {
            return;
        }
        NavAgent.destination = player.position;
    }

    public void StopMotion()
    {
        if (NavAgent == null)
        {
            return;
        }
        // The destination is set to the current position before stopping, so no path to the old
        // destination is left.
        NavAgent.destination = this.transform.position;
        NavAgent.Stop(true);
    }

    public void OrientCharacterToTarget()
    {
        if (Character.Target == null)
        {
            return;
        }
        // currentTime is passed by reference so the rotation progress carries over between calls.
        OrientToTarget.ApplyRotationToTarget(ref currentTime, RotationTime, Character.Target, thisTransform, 1f, 0f, true);
    }
}
