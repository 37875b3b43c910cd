/*
 * Moves this object toward an Animator's body position plus offset after each frame's updates and
 * turns it, either smoothly or by snapping. Each axis is damped by Mathf.SmoothDamp with its own
 * persistent velocity. Facing either blends toward cameraForward's forward or looks at
 * LookAtTransform. Both cameraForward and animatorTarget must be set for anything to happen, even
 * when only LookAtTransform sets the facing, and Start caches the transform.
 */
using UnityEngine;

public class SmoothFollowAnim3P : MonoBehaviour
{
    public Transform cameraForward;
    public Animator animatorTarget;
    public bool UseLookAtTargetForward = true;
    public Vector3 offset;

    public Transform LookAtTransform;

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

        if (this.cameraForward && this.animatorTarget)
        {
            Vector3 currentPos = this.thisTransform.position;
            // offset is added in world axes, so (0, 2, -4) always sits 2 up and 4 toward world
            // minus z, whichever way the character faces.
            Vector3 targetPos = this.animatorTarget.bodyPosition + this.offset;

            if (this.EnableSmooth)
            {
                // The damping time is deltaTime times SmoothTime, about 0.13 s at 60 fps with the
                // default of 8.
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
                    this.thisTransform.forward = Vector3.Lerp(this.thisTransform.forward, this.cameraForward.forward, this.deltaTime * this.SmoothLookAtTime);
                }
                else
                {
                    this.thisTransform.forward = this.cameraForward.forward;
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
