/*
 * When a collider with ObjectTriggerTag enters, moves the main camera, or CustomTarget, along the
 * node positions of a linked path with iTween.MoveTo. Options add a look-at target, a loop type
 * and a timed hand-off of camera control through Camera3P.DeactivateControl. After firing, the
 * trigger stays inactive for 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The CameraPath trigger. When the player collides with it, it executes iTween.MoveTo (please read documentation about this function) with the path that
/// it is linked to.
/// </summary>
public class CameraPathTrigger : MonoBehaviour 
{
	public iTweenGlobalPath Path;

	public Transform LookAtTarget;

	public Transform CustomTarget;

	public iTween.LoopType LoopType;

	public bool PlayOnTrigger = true;

	[LeftSideBool]
	public bool GrabLookAtFromPlayer = true;

	public string ObjectTriggerTag = "Player";

	public float AnimTime = 2.0f;

	public iTween.EaseType iTweenEaseType = iTween.EaseType.easeInOutQuad;

	[LeftSideBool]
	public bool DisableCameraControl = true;

	[PropertyMargin(168f)]
	public float DeactivateControlTime = 2.0f;

	bool triggerActive = true;

	/// <summary>
	/// Called when a collider enters the attached trigger collider.
	/// </summary>
	/// <param name="otherCollider">Other collider of the trigger.</param>
	void OnTriggerEnter(Collider otherCollider) 
	{
		if ( PlayOnTrigger && triggerActive && otherCollider.tag == ObjectTriggerTag && Path && Camera.main)
		{
			Hashtable args = new Hashtable();
			// Node world positions are read at trigger time, so moving a node affects the next
			// run.
			Vector3[] nodes = new Vector3[Path.nodes.Count];

			var pathNodes = Path.nodes;
			var nodeCount = pathNodes.Count;
			for (int i = 0; i < nodeCount; i++)
			{
				nodes[i] = pathNodes[i].transform.position;
			}

			args.Add("globalpath", nodes);
			args.Add("time", AnimTime);
			args.Add("easeType", iTweenEaseType);

			if (GrabLookAtFromPlayer)
			{
				// Overwrites LookAtTarget with the player's child named targetLookAt. A player
				// without one leaves it null, and no look target is sent.
				Transform player = Singleton<PlayerManager>.Instance.Player;
				if(player)
					LookAtTarget = player.Find("targetLookAt");
			}

			if (LookAtTarget)
			{
				args.Add("looktarget", LookAtTarget);
			}

			if (DisableCameraControl)
			{
				DeactivateCameraControl();
			}

			if (LoopType != iTween.LoopType.none)
				args.Add("looptype", LoopType);

			if (CustomTarget)
			{
				if ( CustomTarget.gameObject )
				{
					iTween.MoveTo(CustomTarget.gameObject, args);
				}
			}
			else
			{
				iTween.MoveTo(Camera.main.gameObject, args);
			}

			// Blocks re-firing for 1.5 s; the IsInvoking check keeps only one re-activation
			// pending.
			triggerActive = false;
			if ( ! IsInvoking("ActivateTrigger"))
				Invoke("ActivateTrigger", 1.5f);

		}
	}

	public void ActivateTrigger()
	{
		triggerActive = true;
	}

	public void DeactivateCameraControl()
	{
		Camera3P cameraController = null;
		if (Camera3P.Instance && Camera3P.Instance.transform)
		{
			cameraController = Camera3P.Instance.transform.GetComponent<Camera3P>();

			if (cameraController)
			{
				cameraController.DeactivateControl(DeactivateControlTime, false);
			}
		}
	}
}
