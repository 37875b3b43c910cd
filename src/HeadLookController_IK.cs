/*
 * Bends chains of bones so that a character's head turns toward a world point. Camera3P writes
 * the point into target and fades effect between 0 (the animated pose is left alone) and 1 (full
 * bend). Each BendingSegment is a chain from firstTransform down to lastTransform. Start records
 * which local axes of lastTransform face this object's forward and up in the starting pose. Each
 * LateUpdate, after animation has posed the bones, measures the yaw and pitch from the chain's
 * current facing to the target, eases the segment's bend angles toward a limited share of them and
 * spreads that rotation evenly over the chain's bones. NonAffectedJoints are then turned back
 * toward the world rotation they had before bending, so arms hanging from a bent spine keep their
 * animated pose. Update puts the unbent local rotations back, so bones that no animation drives do
 * not pile up bends from frame to frame.
 */
using UnityEngine;

public class HeadLookController_IK : MonoBehaviour
{
	public BendingSegment[] segments = new BendingSegment[0];
	public NonAffectedJoints[] nonAffectedJoints = new NonAffectedJoints[0];

	/// <summary>
	/// World point to look at. Camera3P sets it whenever it finds a target.
	/// </summary>
	public Vector3 target;

	/// <summary>
	/// Weight of the bend, from 0 to 1. Camera3P fades it in and out and sets it to 0 on death.
	/// </summary>
	public float effect;

	private Quaternion[] jointLocalRotations;
	private Quaternion[] jointWorldRotations;

	void Start()
	{
		foreach (BendingSegment segment in segments)
		{
			// Counts the bones from lastTransform up to firstTransform, both included.
			segment.chainLength = 1;
			for (Transform t = segment.lastTransform; t != segment.firstTransform && t.parent != null; t = t.parent)
			{
				segment.chainLength++;
			}

			segment.origRotations = new Quaternion[segment.chainLength];
			StoreChainPose(segment);
			Quaternion toLocal = Quaternion.Inverse(segment.lastTransform.rotation);
			segment.referenceLookDir = toLocal * transform.forward;
			segment.referenceUpDir = toLocal * transform.up;
		}

		jointLocalRotations = new Quaternion[nonAffectedJoints.Length];
		jointWorldRotations = new Quaternion[nonAffectedJoints.Length];
		for (int j = 0; j < nonAffectedJoints.Length; j++)
		{
			jointLocalRotations[j] = nonAffectedJoints[j].joint.localRotation;
		}
	}

	void Update()
	{
		foreach (BendingSegment segment in segments)
		{
			Transform t = segment.lastTransform;
			for (int i = segment.chainLength - 1; i >= 0; i--, t = t.parent)
			{
				t.localRotation = segment.origRotations[i];
			}
		}

		for (int j = 0; j < nonAffectedJoints.Length; j++)
		{
			nonAffectedJoints[j].joint.localRotation = jointLocalRotations[j];
		}
	}

	void LateUpdate()
	{
		// Records the animated pose of every chain and joint before anything is bent.
		foreach (BendingSegment segment in segments)
		{
			StoreChainPose(segment);
		}

		for (int j = 0; j < nonAffectedJoints.Length; j++)
		{
			jointLocalRotations[j] = nonAffectedJoints[j].joint.localRotation;
			jointWorldRotations[j] = nonAffectedJoints[j].joint.rotation;
		}

		Vector3 up = transform.up;
		foreach (BendingSegment segment in segments)
		{
			Transform last = segment.lastTransform;
			Vector3 look = last.rotation * segment.referenceLookDir;
			Vector3 wanted = target - last.position;
			if (wanted.sqrMagnitude < 0.0001f)
			{
				continue;
			}

			// Yaw is measured around the character's up axis, positive to the right, and pitch as
			// the change in elevation above the horizontal plane, positive upward.
			Vector3 lookFlat = look - up * Vector3.Dot(look, up);
			Vector3 wantedFlat = wanted - up * Vector3.Dot(wanted, up);
			float yaw = Vector3.Angle(lookFlat, wantedFlat) * Mathf.Sign(Vector3.Dot(up, Vector3.Cross(lookFlat, wantedFlat)));
			float pitch = Vector3.Angle(up, look) - Vector3.Angle(up, wanted);

			segment.angleH = Mathf.Lerp(segment.angleH, LimitBend(yaw, segment), Time.deltaTime * segment.responsiveness);
			segment.angleV = Mathf.Lerp(segment.angleV, LimitBend(pitch, segment), Time.deltaTime * segment.responsiveness);

			// A facing straight along up has no right axis, so only yaw applies then.
			Vector3 bentLook = look;
			Vector3 right = Vector3.Cross(up, look);
			if (right.sqrMagnitude > 0.0001f)
			{
				bentLook = Quaternion.AngleAxis(-segment.angleV, right.normalized) * bentLook;
			}
			bentLook = Quaternion.AngleAxis(segment.angleH, up) * bentLook;
			Quaternion bend = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(look, bentLook), effect);

			// Each bone turns by an equal part in world space, which also carries the bones below
			// it, so lastTransform ends up turned by the whole bend whatever order the parts go in.
			Quaternion step = Quaternion.Slerp(Quaternion.identity, bend, 1f / segment.chainLength);
			Transform t = last;
			for (int i = 0; i < segment.chainLength; i++, t = t.parent)
			{
				t.rotation = step * t.rotation;
			}
		}

		// An effect of 0 on a joint keeps its animated world rotation, 1 lets it follow the bend.
		for (int j = 0; j < nonAffectedJoints.Length; j++)
		{
			Transform joint = nonAffectedJoints[j].joint;
			joint.rotation = Quaternion.Slerp(jointWorldRotations[j], joint.rotation, nonAffectedJoints[j].effect);
		}
	}

	/// <summary>
	/// Copies the local rotations of the chain's bones into origRotations, firstTransform's at
	/// index 0.
	/// </summary>
	private static void StoreChainPose(BendingSegment segment)
	{
		Transform t = segment.lastTransform;
		for (int i = segment.chainLength - 1; i >= 0; i--, t = t.parent)
		{
			segment.origRotations[i] = t.localRotation;
		}
	}

	/// <summary>
	/// Ignores the first thresholdAngleDifference degrees, takes bendingMultiplier of the rest but
	/// never leaves more than maxAngleDifference unturned, and caps the result at maxBendingAngle.
	/// With the defaults 0.6, 30 and 80, a 40 degree gap bends 24, and a 100 degree gap bends 70.
	/// </summary>
	private static float LimitBend(float angle, BendingSegment segment)
	{
		float beyond = Mathf.Sign(angle) * Mathf.Max(0, Mathf.Abs(angle) - segment.thresholdAngleDifference);
		float bend = beyond - Mathf.Clamp(beyond - beyond * segment.bendingMultiplier, -segment.maxAngleDifference, segment.maxAngleDifference);
		return Mathf.Clamp(bend, -segment.maxBendingAngle, segment.maxBendingAngle);
	}
}
