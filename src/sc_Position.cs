/*
 * When a living Player with a PlayerCharacter enters, stores its current hit points in
 * CheckHitPoints and sets its PositionId to Position.
 */
using UnityEngine;

public class sc_Position : MonoBehaviour
{
	public int Position;
	public float CheckHitPoints;

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
			PlayerCharacter pc = other.GetComponent<PlayerCharacter>();
            if (pc && pc.CurrentState != CharacterStatus.Dead)
            {
				CheckHitPoints = pc.CurrentHitPoints;
				pc.PositionId = Position;
			}
		}
	}	
}
