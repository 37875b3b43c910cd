/*
 * Runs its NGUI event list at scene start when ActivateOnStart is set, and again each time a
 * Player-tagged collider enters, so the list can run many times.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicTrigger : MonoBehaviour 
{
	// Can Activate cinematic at the start of the scene
	public bool ActivateOnStart = false;
	
	// Actions to trigger after the animation
	public List<EventDelegate> Events;
	
	void Start()
	{
		if(ActivateOnStart)
			EventDelegate.Execute(Events);	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			EventDelegate.Execute(Events);	
		}
	}
}
