/*
 * Provides value clamping helpers and corner math for a camera's near clip plane.
 * GetClipPlaneAtNear returns the near plane's four world-space corners around a given position,
 * optionally grown by an offset.
 */
using UnityEngine;

public static class MathHelper
{
    public struct ClipPlanePoints
    {
        public Vector3 UpperLeft;
        public Vector3 UpperRight;
        public Vector3 LowerLeft;
        public Vector3 LowerRight;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
		// Inside ±360 the angle is clamped as is; outside that range it is first wrapped by 360,
		// so 720 becomes 0 and -400 becomes -40 before clamping.
		if (angle >= -360 && angle <= 360)
        {
			return Mathf.Clamp(angle, min, max);
		}
		angle = angle % 360;
		return Mathf.Clamp(angle, min, max);
	}

    public static float ClampOnBase(float currentValue, float min, float max, float clampBase)
    {
        if (currentValue >= -clampBase && currentValue <= clampBase)
        {
            return Mathf.Clamp(currentValue, min, max);
        }

		// This is reached only for values outside ±clampBase, which are wrapped by it. A base of 0
		// becomes 1 so the remainder is defined, and 10 stays 10.
		if (clampBase == 0)
			clampBase = 1f;

        currentValue = currentValue % clampBase;
        return Mathf.Clamp(currentValue, min, max);
    }

    public static ClipPlanePoints GetClipPlaneAtNear(Vector3 pos)
    {
        // Camera.main may be null, which gives zero corners.
        return GetClipPlaneAtNear(pos, Camera.main);
    }

    public static ClipPlanePoints GetClipPlaneAtNear(Vector3 pos, Camera camera)
    {
        var result = new ClipPlanePoints();

        // Without a camera every corner stays the zero vector.
        if (camera == null)
            return result;

        var transform = camera.transform;
        // Computes the half-extents: FOV 60 and near 0.3 give a height of 0.3 × tan 30° ≈ 0.173,
        // and aspect 16:9 gives a width of about 0.308.
        var halfFOV = (camera.fieldOfView / 2) * Mathf.Deg2Rad;
        var aspect = camera.aspect;
        var distance = camera.nearClipPlane;
        var height = distance * Mathf.Tan(halfFOV);
        var width = height * aspect;

        // Corners start from pos rather than the camera position and use the camera's axes, so
        // they describe the near plane of a camera placed at pos.
        result.LowerRight = pos + transform.right * width;
        result.LowerRight -= transform.up * height;
        result.LowerRight += transform.forward * distance;

        result.LowerLeft = pos - transform.right * width;
        result.LowerLeft -= transform.up * height;
        result.LowerLeft += transform.forward * distance;

        result.UpperRight = pos + transform.right * width;
        result.UpperRight += transform.up * height;
        result.UpperRight += transform.forward * distance;

        result.UpperLeft = pos - transform.right * width;
        result.UpperLeft += transform.up * height;
        result.UpperLeft += transform.forward * distance;

        return result;
    }

    public static ClipPlanePoints GetClipPlaneAtNear(Vector3 pos, Camera camera, float offset)
    {
        var result = new ClipPlanePoints();

        if (camera == null)
            return result;

        var transform = camera.transform;
        var halfFOV = (camera.fieldOfView / 2) * Mathf.Deg2Rad;
        var aspect = camera.aspect;
        var distance = camera.nearClipPlane;
        var height = distance * Mathf.Tan(halfFOV);
        var width = height * aspect;

        // The offset widens both half-extents but not the depth.
        result.LowerRight = pos + transform.right * (width + offset);
        result.LowerRight -= transform.up * (height + offset);
        result.LowerRight += transform.forward * distance;

        result.LowerLeft = pos - transform.right * (width + offset);
        result.LowerLeft -= transform.up * (height + offset);
        result.LowerLeft += transform.forward * distance;

        result.UpperRight = pos + transform.right * (width + offset);
        result.UpperRight += transform.up * (height + offset);
        result.UpperRight += transform.forward * distance;

        result.UpperLeft = pos - transform.right * (width + offset);
        result.UpperLeft += transform.up * (height + offset);
        result.UpperLeft += transform.forward * distance;

        return result;
    }
}
