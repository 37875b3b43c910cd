/*
 * Turns the player toward a target rotation over RotationTime seconds after it enters this
 * trigger. OnTriggerEnter captures the player's transform and starts the turn. LateUpdate then
 * slerps the player each frame and re-orients the third-person camera, and the turn stops when
 * close enough or when time runs out.
 */
using UnityEngine;

public class PlayerOrient : MonoBehaviour
{
	private float currentTime = 0;
	private Transform Player = null;
	private bool ApplyTurn = false;
	public Transform OrientTarget;

	public OrientMethod Method = OrientMethod.UseTargetDirection;
	public string PlayerTag = "Player";

	[LeftSideBool()]
	public bool UseCurrentTransform = true;
	public bool RestrictOrientToY = true;
	public float RotationTime = 1.2f;
	public float AngleToClamp = 0.0001f;
	
    void LateUpdate()
    {
        // OrientTarget must be set even when UseCurrentTransform means it is never read.
        if (ApplyTurn && Player && OrientTarget)
        {
            ApplyTurnToPlayer ();
        }
    }

    void ApplyTurnToPlayer()
    {	
        currentTime += Time.deltaTime;
        float timeSlider = currentTime / RotationTime;
		
        if (currentTime < RotationTime)
        {
 			Quaternion newRot = Quaternion.identity;
			Quaternion defRot = newRot;

			if (UseCurrentTransform)
			{
				if (Method == OrientMethod.UseTargetDirection)
				{
					newRot = Quaternion.LookRotation (this.transform.forward);
				}
				else
				{
					newRot = Quaternion.LookRotation (this.transform.position - Player.position);
				}
			}
			else
			{
				if (Method == OrientMethod.UseTargetDirection)
				{
					newRot = Quaternion.LookRotation (OrientTarget.forward);
				}
				else
				{
					newRot = Quaternion.LookRotation (OrientTarget.position - Player.position);
				}
			}

			if (RestrictOrientToY)
			{
				newRot.x = 0;
				newRot.z = 0;
				newRot = newRot.normalized;
			}

			// Slerping from the current rotation with a growing fraction converges smoothly. For
			// example, RotationTime 1.2 gives a fraction of 0.5 at 0.6 s.
			Player.rotation = Quaternion.Slerp (Player.rotation, newRot, timeSlider);
			
			// An identity target skips the snap check, so that turn ends only when time runs out.
			if (newRot != defRot)
			{
				float angle = Quaternion.Angle(Player.rotation, newRot);
				if (angle < AngleToClamp)
				{
					Player.rotation = newRot;
					ApplyTurn = false;
					currentTime = 0;
				}
			}

            if (Camera3P.Instance)
            {
                Camera3P.Instance.OrientCameraFromTarget();
            }
        }
        else
        {
            ApplyTurn = false;
            currentTime = 0;
        }
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (PlayerTag == otherCollider.tag && !ApplyTurn)
        {
            ApplyTurn = true;
            currentTime = 0;
            Player = otherCollider.transform;
        }
    }
}
