/*
 * Tells the player controller which jump to use while the player is inside this trigger and offers
 * the nearest of a set of climb points. Entering sets both JumpOverride and JumpTriggerCurrent;
 * leaving clears only JumpOverride.
 */
using UnityEngine;

public class JumpTrigger : MonoBehaviour
{
    public string JumpName;
    public Transform[] ValidClimbPoints;

    void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Player")
        {
            var playerController = other.GetComponent<IPlayerController>();
            if (playerController)
            {
                playerController.JumpOverride = JumpName;
                playerController.JumpTriggerCurrent = this;
            }
        }
	}

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            var playerController = other.GetComponent<IPlayerController>();
            if (playerController) 
            {
                // The override is cleared only if it still holds this trigger's name. After
                // entering an overlapping trigger with another name, leaving this one keeps the
                // newer override.
                if (playerController.JumpOverride == JumpName)
                    playerController.JumpOverride = string.Empty;
            }
        }
    }

    /// <summary>
    /// Scans for the point nearest currentPosition, returning null for an empty array and keeping
    /// the earlier point on equal distances. Example: points at distances 3, 1 and 1 return the
    /// second point.
    /// </summary>
    public Transform GetClosestPoint(Vector3 currentPosition)
    {
        Transform closestPoint = null;

        if (ValidClimbPoints.Length > 0)
        {
            foreach (Transform climbPoint in ValidClimbPoints)
            {
                if (closestPoint == null)
                {
                    closestPoint = climbPoint;
                }
                else
                {
                    var fromClimbPoint = currentPosition - climbPoint.transform.position;
                    var fromClosestPoint = currentPosition - closestPoint.position;
                    if (Mathf.Abs(fromClimbPoint.magnitude) < Mathf.Abs(fromClosestPoint.magnitude))
                    {
                        closestPoint = climbPoint;

                    }
                }
            }
        }
        else
        {
            closestPoint = null;
        }

        return closestPoint;
    }
}
