/*
 * Kills the player through PlayerManager when a Player-tagged collider enters, skipping a
 * character already in the Dead state so the kill is not repeated.
 */
using UnityEngine;

public class DeadTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            var pc = other.transform.GetComponent<ICharacter>();
            if (pc.CurrentState == CharacterStatus.Dead)
            {
                return;
            }
            Singleton<PlayerManager>.Instance.KillPlayer();
        }
    }
}
