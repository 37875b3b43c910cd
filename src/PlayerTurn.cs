/*
 * Yaws an assigned Player by RotationAngle in capped steps after an object with the Player's tag
 * enters this trigger. The steps run in FixedUpdate for at most RotationTime seconds, and each one
 * re-orients the third-person camera.
 */
using UnityEngine;

public class PlayerTurn : MonoBehaviour
{
	public bool ApplyTurn = false;
	public Transform Player;

	private float currentTime = 0;
	private float DestAngle = 0;
	public float RotationAngle = 90;
	public float MaxTurnAngle = 12f;
	public float RotationTime = 1.2f;
	
	void FixedUpdate()
	{
		if (Player && ApplyTurn)
        {
			ApplyTurnToPlayer ();
		}
	}

	void ApplyTurnToPlayer()
    {	
		currentTime+= Time.fixedDeltaTime;

		float timeSlider = currentTime / RotationTime;
		
		if (currentTime < RotationTime)
        {
		    // calculamos a diferença de graus entre o ângulo atual do player e o ângulo destino
			// (ou seja, o valor de ângulo que o player precisa aumentar ou diminuir para atingir a rotação desejada)
			Vector3 playerEulerAngles = Player.rotation.eulerAngles;

			float rotY = playerEulerAngles.y;

			// Worked step: with yaw 0, DestAngle 90 and timeSlider 0.5, LerpAngle gives 45, a step
			// of 45 that is clamped to 12, so the new yaw is 12.
			rotY = Mathf.LerpAngle(rotY, DestAngle, timeSlider) - rotY;

			// limitamos o valor de rotação para o máximo por frame predeterminado para a curva
			rotY = Mathf.Clamp(rotY, -MaxTurnAngle , MaxTurnAngle);

			// somamos o resultado com o valor atual de rotação para o frame atual
			rotY = playerEulerAngles.y + rotY;

			if (RotationAngle < 0)
            {
				// For example, DestAngle -90 gives a limit of 270, and a new yaw of 280 becomes
				// 280 - 360 = -80, the same heading counted below zero.
				if (rotY > 360 + DestAngle)
                {
					Debug.Log("Negative Angle: " + rotY + " > " + (360+DestAngle) + " clamping...");
					rotY = rotY - 360;
					Debug.Log("New Angle: " + rotY);
				}
			}
            else
            {
				// On a positive turn, passing the target snaps the yaw to it and ends the turn.
				if (rotY > DestAngle)
				{
					rotY = Mathf.Clamp(rotY, 0, DestAngle);
					ApplyTurn = false;
					currentTime = 0;
				}
			}

			Debug.Log ("RotY:" + rotY + " DestAngle: " + DestAngle + " timeSlider: " + timeSlider + " current: " + currentTime + " EulerY: " + playerEulerAngles.y);
			Player.rotation = Quaternion.Euler (playerEulerAngles.x, rotY, playerEulerAngles.z);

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
		if (Player && Player.tag == otherCollider.tag && !ApplyTurn)
        {
			ApplyTurn = true;
			currentTime = 0;
			// The current yaw plus RotationAngle, for example 90 when facing world forward (yaw 0).
			DestAngle = Player.eulerAngles.y + RotationAngle;
		}
	}
}
