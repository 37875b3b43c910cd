/*
 * Start clears the public Activated flag, and any object tagged Player that enters this trigger
 * sets it.
 */
using UnityEngine;

public class WinTrigger : MonoBehaviour
{
	public bool Activated;

	// Use this for initialization
	void Start ()
    {
        this.Activated = false;
	}

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            this.Activated = true;
        }
	}
}
