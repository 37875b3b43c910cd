/*
 * Disables every collider in Colliders when a collider tagged ColliderTag enters, or when any
 * collider enters if tag filtering is off; they stay disabled.
 */
using UnityEngine;

public class ColliderDisabler : MonoBehaviour 
{
	public Collider[] Colliders;
    [LeftSideBool]
    public bool EnableTriggerByTag = true;
    public string ColliderTag = "Player";

	void OnTriggerEnter(Collider col)
	{
        if (EnableTriggerByTag)
        {
            if (col.tag != ColliderTag)
            {
                return;
            }
        }

		foreach(Collider c in Colliders)
		{
			c.enabled = false;
		}	
	}
}
