/*
 * Holds the settings for one bend chain from firstTransform to lastTransform, with internal fields
 * for per-chain angles, reference directions, chain length and original rotations.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment
{

	public Transform firstTransform;
	public Transform lastTransform;

	public float bendingMultiplier = 0.6f;

	public float maxAngleDifference = 30;
	public float maxBendingAngle = 80;
	public float responsiveness = 5;
	
		
	public float thresholdAngleDifference;

	internal float angleH;
	internal float angleV;
	internal Vector3 dirUp;

	internal Vector3 referenceLookDir;
	internal Vector3 referenceUpDir;

	internal int chainLength;

	internal Quaternion[] origRotations;

}
