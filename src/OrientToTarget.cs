/*
 * Turns BaseTarget, this transform by default, about the Y axis to face OrientTarget when a
 * collider with an allowed tag enters. The turn runs in LateUpdate while ApplyTurn is set. It
 * slerps towards the look rotation with a rising blend and ends when within AngleToClamp degrees
 * or after RotationTime seconds. While an allowed collider stays after a turn has ended, a new
 * turn is scheduled after TimeToReOrient. A static overload performs the same step for callers
 * that keep their own timer.
 */
using UnityEngine;

public class OrientToTarget : MonoBehaviour
{
    public Transform BaseTarget;
    public Transform OrientTarget;
    public string[] ObjectTags = new string[] { "Player" };
    public float RotationOffset;
    private float currentTime;
    /// <summary>
    /// True while a turn is in progress; cleared whenever a turn ends.
    /// </summary>
    private bool ApplyTurn;
    public bool EnableOrient = true;
    public float RotationTime = 1.2f;
    public float TimeToReOrient = 0.85f;
    public bool GrabAtTriggerEnter = true;
    public bool RestrictOrientToY = true;
    public float AngleToClamp = 0.0001f;
    
    void Start()
    {
        if (!BaseTarget)
        {
            BaseTarget = transform;
        }
    }
    	
	void LateUpdate () 
    {
        if (EnableOrient)
        {
            if (ApplyTurn && OrientTarget)
            {
                ApplyRotationToTarget();
            }
        }
	}

    void ApplyRotationToTarget()
    {
        // The clock advances by the fixed physics step on each call, not by the frame time.
        currentTime += Time.fixedDeltaTime;

        // The blend grows linearly. With RotationTime 1.2 and a 0.02 step, the 30th call gives
        // currentTime 0.6 and a blend of 0.5.
        float lerpTime = currentTime / RotationTime;

        if (currentTime < RotationTime)
        {
            var targetRotation = Quaternion.identity;
            var lastRotation = targetRotation;
            targetRotation = Quaternion.LookRotation(OrientTarget.position - BaseTarget.position);

            if (RotationOffset != 0)
            {
                targetRotation *= Quaternion.AngleAxis(RotationOffset, Vector3.up);
            }

            // Zeroing the X and Z components leaves only Y and W, so the target becomes a rotation
            // about the vertical axis once normalized again.
            if (RestrictOrientToY)
            {
                //Bloquear el eje X y Z
                targetRotation.x = 0;
                targetRotation.z = 0;
                targetRotation = targetRotation.normalized;
            }

            BaseTarget.rotation = Quaternion.Slerp(BaseTarget.rotation, targetRotation, lerpTime);
            
            // lastRotation is always the identity, so the snap check is skipped only when the
            // target equals the identity.
            if (targetRotation != lastRotation)
            {
                var dif = Quaternion.Angle(BaseTarget.rotation, targetRotation);
                // Snapping once within AngleToClamp, 0.0001 degrees by default, ends the turn
                // before RotationTime runs out.
                if (dif < AngleToClamp)
                {
                    BaseTarget.rotation = targetRotation;

                    ApplyTurn = false;

                    currentTime = 0;
                }
            }
        }
        else
        {
            ApplyTurn = false;

            currentTime = 0;
        }
    }

    /// <summary>
    /// Performs the same step as the instance method, but the caller keeps currentTime, and its
    /// reset to 0 marks the end of a turn. AngleToClamp defaults to 0.05 here.
    /// </summary>
    public static void ApplyRotationToTarget(ref float currentTime, float RotationTime, Transform OrientTarget, Transform BaseTarget, float AngleToClamp = 0.05f, float RotationOffset = 0, bool RestrictOrientToY = true)
    {
        currentTime += Time.fixedDeltaTime;

        float lerpTime = currentTime / RotationTime;

        if (currentTime < RotationTime)
        {
            var targetRotation = Quaternion.identity;
            var lastRotation = targetRotation;
            targetRotation = Quaternion.LookRotation(OrientTarget.position - BaseTarget.position);

            if (RotationOffset != 0)
            {
                targetRotation *= Quaternion.AngleAxis(RotationOffset, Vector3.up);
            }

            if (RestrictOrientToY)
            {
                //Bloquear el eje X y Z
                targetRotation.x = 0;
                targetRotation.z = 0;
                targetRotation = targetRotation.normalized;
            }

            BaseTarget.rotation = Quaternion.Slerp(BaseTarget.rotation, targetRotation, lerpTime);

            if (targetRotation != lastRotation)
            {
                var dif = Quaternion.Angle(BaseTarget.rotation, targetRotation);
                if (dif < AngleToClamp)
                {
                    BaseTarget.rotation = targetRotation;

                    currentTime = 0;
                }
            }
        }
        else
        {
            currentTime = 0;
        }
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (IsTagAllowed(otherCollider.tag))
        {
            // An entry during a turn neither restarts the timer nor changes the target.
            if (!ApplyTurn)
            {
                ApplyTurn = true;
                currentTime = 0;

                if (GrabAtTriggerEnter)
                {
                    OrientTarget = otherCollider.transform;
                }
            }
        }
    }

    void OnTriggerStay(Collider otherCollider)
    {
        if (EnableOrient)
        {
            if (!ApplyTurn && IsTagAllowed(otherCollider.tag))
            {
                // IsInvoking with no name reports any pending Invoke on this behaviour, so at most
                // one re-orient is queued. A TimeToReOrient of zero or less disables re-orienting.
                if (TimeToReOrient > 0 && !IsInvoking())
                {
                    Invoke("ActivateOrient", TimeToReOrient);
                }
            }
        }
    }

    /// <summary>
    /// Restarts the turn towards the last OrientTarget; currentTime is already 0, because every
    /// turn end resets it.
    /// </summary>
    void ActivateOrient()
    {
        ApplyTurn = true;
    }

    /// <summary>
    /// Returns true if any entry matches exactly; an empty array allows no tag.
    /// </summary>
    bool IsTagAllowed(string objectTag)
    {
        bool resultado = false;
        foreach (var tag in ObjectTags)
        {
            if (tag == objectTag)
            {
                resultado = true;
            }
        }

        return resultado;
    }
}
