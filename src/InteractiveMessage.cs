/*
 * Shows an NGUI prompt under the UI root while the player is inside this trigger and removes it
 * when they leave. While the prompt is up, a positive InteractionAxis value removes it and runs
 * Events. Clearing messageCreated at that point keeps the events from firing again until the
 * player re-enters.
 */
using UnityEngine;

using System.Collections.Generic;

public class InteractiveMessage : MonoBehaviour
{

	[Header("Automatic Fill")]
	public Transform UIRootTransform;
	/// <summary>
	/// This message is active/enable
	/// </summary>
	public bool ShowMessage = true;

	public Vector3 LocalPosition = Vector3.zero;
		
	/// <summary>
	/// The message prefab this using the Message ID you can locate in AllMessages prefab
	/// Drag & Drop the message into the prefab field.
	/// </summary>
	public GameObject MessagePrefab;
	
	/// <summary>
	/// The interaction axis.
	/// </summary>
	public string InteractionAxis = "Interaction";
	
	/// <summary>
	/// The events.
	/// </summary>
	public List<EventDelegate> Events;
	
	private bool messageCreated = false;
	private GameObject guiMessage;
	
	private void OnTriggerEnter(Collider col)
	{
		if (!messageCreated && ShowMessage && !guiMessage && col.tag == "Player")
		{
			if (MessagePrefab && UIRootTransform)
			{
				messageCreated = true;
				guiMessage = NGUITools.AddChild(UIRootTransform.gameObject, MessagePrefab);
				guiMessage.transform.localPosition = LocalPosition;
				UILabel label = guiMessage.GetComponent<UILabel>();
				
				// The prefab needs a UILabel. Its left and top anchors are pointed at the UI root
				// and refreshed so the label positions itself against the root.
				label.leftAnchor.target = UIRootTransform;
				label.topAnchor.target = UIRootTransform;
				label.ResetAndUpdateAnchors();
			}
		}
	}
	
	private void OnTriggerExit(Collider col)
	{
		if (guiMessage && col.tag == "Player")
		{
			DestroyGUIMessage();
		}
	}
	
	private void Start()
	{
		// The root always comes from the GUI manager here, which replaces any value set in the
		// inspector.
		UIRootTransform = Singleton<IManagerFactory>.Instance.GuiManager.UIRootTransform;
	}
	
	private void Update()
	{
		if (messageCreated && Input.GetAxis(InteractionAxis) > 0.0f)
		{
			DestroyGUIMessage();
			EventDelegate.Execute(Events);
		}
	}
	
	private void DestroyGUIMessage()
	{
		messageCreated = false;
		// Destroy only takes effect at the end of the frame, so the prompt is detached first to
		// leave the UI hierarchy at once.
		guiMessage.transform.parent = null;
		Destroy(guiMessage);
		guiMessage = null;
	}
}
