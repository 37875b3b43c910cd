/*
 * Issues one iTween call at Start: a 2-unit MoveBy with exponential ease-in-out, ping-pong looping
 * and a 0.1 s delay.
 */
using UnityEngine;

//will animate the cube moving in a ping pong style along the x axis
public class MoveSample : MonoBehaviour
{
	void Start ()
	{
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, 
		                                      "easeType", "easeInOutExpo",
		                                      "loopType", "pingPong",
		                                      "delay", .1));
	}
}
