/*
 * Moves this object toward a target's position after each frame's updates and turns it, either
 * smoothly or by snapping. Each axis is damped with Mathf.SmoothDamp and keeps its own velocity
 * field between frames. Facing either blends toward the target's forward or looks at
 * LookAtTransform. Start caches the transform that LateUpdate uses, and a null target or
 * EnableUpdate off leaves the object untouched.
 */
using UnityEngine;

public class SmoothFollow3P : MonoBehaviour
{
    public Transform target;
    [LeftSideBool]
    public bool UseLookAtTargetForward = true;
    public Transform LookAtTransform;

    public bool EnableUpdate = true;

    public bool EnableSmooth = true;
    public bool EnableLookAtSmooth = true;
    public float SmoothTime = 8.0f;
    public float SmoothLookAtTime = 12.0f;

    private Vector3 position = Vector3.zero;
    private float velX = 0.0f;
    private float velY = 0.0f;
    private float velZ = 0.0f;
    private Transform thisTransform;

    private float deltaTime = 0.016f;

    void Start()
    {
        this.thisTransform = this.transform;
    }

    void LateUpdate()
    {
        this.deltaTime = Time.deltaTime;

        if (this.target && this.EnableUpdate)
        {
            Vector3 currentPos = this.thisTransform.position;
            Vector3 targetPos = this.target.position;

            if (this.EnableSmooth)
            {
                // The damping time is deltaTime times SmoothTime, so at 60 fps with SmoothTime 8
                // it is about 0.13 s, and it shrinks as the frame rate rises.
                float posX = Mathf.SmoothDamp(currentPos.x, targetPos.x, ref this.velX, this.deltaTime * this.SmoothTime);
                float posY = Mathf.SmoothDamp(currentPos.y, targetPos.y, ref this.velY, this.deltaTime * this.SmoothTime);
                float posZ = Mathf.SmoothDamp(currentPos.z, targetPos.z, ref this.velZ, this.deltaTime * this.SmoothTime);

                this.position = new Vector3(posX, posY, posZ);
            }
            else
            {
                this.position = new Vector3(targetPos.x, targetPos.y, targetPos.z);
            }

            this.thisTransform.position = this.position;

            if (this.UseLookAtTargetForward)
            {
                if (this.EnableLookAtSmooth)
                {
                    // Lerp clamps its factor to 1. At 60 fps with SmoothLookAtTime 12 the factor
                    // is about 0.2 per frame, while frames longer than 1/12 s snap straight to the
                    // target's forward.
                    this.thisTransform.forward = Vector3.Lerp(this.thisTransform.forward, this.target.forward, this.deltaTime * this.SmoothLookAtTime);
                }
                else
                {
                    this.thisTransform.forward = this.target.forward;
                }

            }
            else
            {
                if (this.LookAtTransform)
                {
                    this.thisTransform.LookAt(this.LookAtTransform.position);
                }
            }
        }
    }

}
