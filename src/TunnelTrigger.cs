/*
 * Pairs this entrance trigger with an exit collider. Entering enables the exit, disables the
 * entrance and flips a linked TunnelTrigger, and RestartTunnel restores the enabled states
 * recorded in Start.
 */
using UnityEngine;

public class TunnelTrigger : MonoBehaviour
{
	private bool exitStatus = false;
	private bool entranceStatus = false;

	[LeftSideBool()]
	public bool EnableTriggerByTag = true;
	public string ColliderTag = "Player";

	public Collider TunnelExit;
	public TunnelTrigger TunnelToogle;

	void Start ()
	{
		if (TunnelExit)
		{
			exitStatus = TunnelExit.enabled;
		}

		entranceStatus = collider.enabled;
    }

	void OnTriggerEnter(Collider col)
    {
		if (EnableTriggerByTag && col.tag != ColliderTag)
			return;

		if (TunnelExit)
        {
			TunnelExit.enabled = true;
			collider.enabled = false;
		}

		if (TunnelToogle)
        {
			TunnelToogle.Toogle ();
		}
	}

	public void RestartTunnel()
	{
		if (TunnelExit)
		{
			TunnelExit.enabled = exitStatus;
		}
		collider.enabled = entranceStatus;
	}

	public void Toogle()
    {
		Collider c = collider;
		if (c)
		{
			c.enabled = !c.enabled;

			if (TunnelExit)
			{
				// After a toggle exactly one of entrance and exit is enabled.
				TunnelExit.enabled = !c.enabled;
			}
		}
	}
}
