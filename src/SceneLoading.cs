/*
 * Spins Obj about its z axis at Speed degrees per second, adding up the angle in Rot and keeping
 * the x and y angles.
 */
using UnityEngine;

public class SceneLoading : MonoBehaviour 
{
	public Transform Obj;
	public float Speed;

	float Rot;

	// Update is called once per frame
	void Update () 
	{
		Rot += Time.deltaTime*Speed;
		Obj.eulerAngles = new Vector3(Obj.eulerAngles.x,Obj.eulerAngles.y, Rot);
	}
}
