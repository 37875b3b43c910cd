/*
 * Makes one iTween RotateBy call at Start. RotateBy multiplies the 0.25 x amount by 360 for a
 * quarter turn, and uses easeInOutBack easing with a 0.4 s delay.
 */
using UnityEngine;

//will animate the cube rotating in a ping pong style around the x axis
public class RotateSample : MonoBehaviour
{
	void Start ()
	{
		iTween.RotateBy(gameObject, iTween.Hash("x", .25,
		                                      "easeType", "easeInOutBack",
		                                      "loopType", "pingPong",
		                                      "delay", .4));
	}
}
