/*
 * Logs the name of every collider that enters this trigger.
 */
using UnityEngine;

public class DebugCollider : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
    {
        Debug.Log(col.name);
    }
}
