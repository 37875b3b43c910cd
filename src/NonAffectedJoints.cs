/*
 * Pairs a joint transform with an effect value, serialized for the inspector.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints
{
	public Transform joint;
	public float effect;
}
