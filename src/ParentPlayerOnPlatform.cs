/*
 * Sets the player controller's CurrentPlatform to this transform when the player enters and clears
 * it when the player leaves.
 */
using System.Collections;

using UnityEngine;

public class ParentPlayerOnPlatform : MonoBehaviour {
    public float WaitBeforeReactivate = 0.55f;
	
    void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Player")
        {
            var playerController = other.GetComponent<IPlayerController>();
            if (playerController)
            {
                playerController.CurrentPlatform = transform;
            }

            Wait();
        }
	}

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            var playerController = other.GetComponent<IPlayerController>();
            // Only this platform is cleared, so leaving one of two overlapping platforms keeps the
            // other one current.
            if (playerController && playerController.CurrentPlatform == transform)
            {
                playerController.CurrentPlatform = null;
            }

            Wait();
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(WaitBeforeReactivate);
    }
}
