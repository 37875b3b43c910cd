/*
 * Steers this object toward a target after each frame's updates through its CharacterController,
 * so collisions can stop it. A per-axis SmoothDamp, or a snap, picks the desired position, and
 * only the difference from the current position is passed to Move. Facing follows the target's
 * forward or looks at LookAtTransform. Start caches the transform and the CharacterController.
 * EnableComponent and DisableComponent switch the whole behaviour on and off, and the velocity
 * fields keep their values across the switch.
 */
using UnityEngine;

public class SmoothFollowController : MonoBehaviour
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

    private CharacterController mCharCtrl;
    private Vector3 position = Vector3.zero;
    private Vector3 direction = Vector3.zero;
    private float velX = 0.0f;
    private float velY = 0.0f;
    private float velZ = 0.0f;
    private Transform thisTransform;

    private float deltaTime = 0.016f;

    void Start()
    {
        this.thisTransform = this.transform;
        this.mCharCtrl = this.collider as CharacterController;
    }

    void LateUpdate()
    {
        if (this.target && this.EnableUpdate)
        {
            this.deltaTime = Time.deltaTime;

            Vector3 currentPos = this.thisTransform.position;
            Vector3 targetPos = this.target.position;

            if (this.EnableSmooth)
            {
                float posX = Mathf.SmoothDamp(currentPos.x, targetPos.x, ref this.velX, this.deltaTime * this.SmoothTime);
                float posY = Mathf.SmoothDamp(currentPos.y, targetPos.y, ref this.velY, this.deltaTime * this.SmoothTime);
                float posZ = Mathf.SmoothDamp(currentPos.z, targetPos.z, ref this.velZ, this.deltaTime * this.SmoothTime);

                this.position = new Vector3(posX, posY, posZ);
            }
            else
            {
                this.position = new Vector3(targetPos.x, targetPos.y, targetPos.z);
            }

            this.direction = this.position - this.thisTransform.position;

            // Steps shorter than 0.015 units are skipped: a desired offset of (0.01, 0, 0.01) has
            // a length of about 0.014, so the object stays put that frame.
            if (direction.magnitude > 0.015f)
            {
                // Move may be cut short by collisions, and the next frame reads the actual
                // position, so smoothing resumes from wherever the object stopped.
                this.mCharCtrl.Move(direction);
            }

            if (this.UseLookAtTargetForward)
            {
                if (this.EnableLookAtSmooth)
                {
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

    public void EnableComponent()
    {
		this.enabled = true;
    }

    public void DisableComponent()
    {
		this.enabled = false;
    }
}
