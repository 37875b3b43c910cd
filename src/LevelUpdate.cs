/*
 * Advances the multi-piece level manager once when the player enters, then destroys its own
 * collider so the trigger cannot fire again.
 */
using UnityEngine;

public class LevelUpdate : MonoBehaviour
{
	LevelManagerMultiplePieces levelMgr;
	
	void Start()
    {
		// Cached once, so the manager instance must exist before this Start runs.
		levelMgr = LevelManagerMultiplePieces.Instance;
	}
	public void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Player")
        {
			levelMgr.AdvanceLevelPiece();

			var collider = transform.gameObject.GetComponent<Collider>();
			Object.Destroy(collider);
		}
	}
}
