/*
 * When a Player-tagged collider enters, shows Message for MessageShowTime seconds, then hides it,
 * resets the timer and deactivates this object, so the trigger stays inactive until something
 * reactivates it.
 */
using UnityEngine;

public class InformationMessage : MonoBehaviour
{
	public GameObject Message;
	public float MessageShowTime;
    private bool ShowMessage = false;

	private float currentTime = 0.0f;

	// Update is called once per frame
	void Update ()
	{
		if (ShowMessage)
		{
			currentTime += Time.deltaTime;
			if (currentTime > MessageShowTime)
			{
				ShowMessage = false;
				Message.SetActive(false);
				currentTime = 0.0f;
				gameObject.SetActive(false);
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			ShowMessage = true;
			Message.SetActive(true);
		}
	}
}
