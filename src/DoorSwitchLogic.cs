/*
 * Runs a timed door-opening sequence from a switch. OpenDoor points the totem's
 * SmoothFollowController at CustomTarget, freezes the totem's animator and starts a chain of
 * Invoke calls: PlaySwitchAnim, then PlayDoorAnim, then RestoreValues. RestoreValues clears the
 * animator bools, lights the fire and, unless LeaveTotemInSwitch is set, returns the totem to its
 * previous target. An optional door camera shows alongside for TimeToRender seconds. The saved
 * target and smooth time persist in private fields between OpenDoor and RestoreTotemFollow.
 */
using UnityEngine;

public class DoorSwitchLogic : MonoBehaviour 
{
    private Animator animTotem;
    private Transform prevTarget;
    /// <summary>
    /// Holds the controller's SmoothTime as saved by OpenDoor. The value 8 is what gets restored if
    /// no save has happened.
    /// </summary>
    private float prevSmoothTime = 8;

    public Animator DoorAnimator;
    public InteractiveMessage Message;
    public Animator SwitchAnim;
    public Transform Fire;
    [HideInInspector]
    public bool IsActive;

    [Header("Totem Config")]
    public SmoothFollowController TotemFollowControl;
    public Transform CustomTarget;
    public Animator CustomTargetAnim;
    public bool LeaveTotemInSwitch;
    public float SmoothTime = 8f;

    [Header("Audio")]
    public AudioSource DoorSwitchAudio;

    [Header("Optional Camera")]
    public bool RenderCamera;
    public GameObject DoorCamera;
    public float TimeToRender = 5;

    void Start()
    {
        if (DoorCamera)
        {
            DoorCamera.SetActive(false);
        }
    }

    public void OpenDoor()
    {
        // Without an enabled follow controller the whole sequence is skipped, so no door, camera
        // or timer starts.
        if (TotemFollowControl && TotemFollowControl.enabled)
        {
            prevTarget = TotemFollowControl.target;
            TotemFollowControl.target = CustomTarget;
            prevSmoothTime = TotemFollowControl.SmoothTime;
            TotemFollowControl.SmoothTime = SmoothTime;

            if (CustomTargetAnim)
            {
                CustomTargetAnim.Play("Interruptor Totem Mecanismo");
            }

            // The totem's child animator is turned off and its local position zeroed.
            // RestoreTotemFollow turns the animator back on.
            animTotem = TotemFollowControl.transform.GetComponentInChildren<Animator>();
            
            if (animTotem)
            {
                animTotem.enabled = false;
                animTotem.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            return;
        }

        // Marks the door's DoorLogic as open, if the door has one.
        DoorLogic doorLgc = DoorAnimator ? DoorAnimator.GetComponent<DoorLogic>() : null;
        if (doorLgc)
        {
            doorLgc.IsOpen = true;
        }

        IsActive = true;

        if (RenderCamera)
        {
            if (DoorCamera)
            {
                DoorCamera.SetActive(true);
            }
            Invoke("StopRenderCamera", TimeToRender);
        }

        // Timeline from OpenDoor: the switch at 1.8 s, the door at 5.8 s and the restore at 7.8 s.
        // With the default TimeToRender of 5, the camera turns off before the door starts opening.
        Invoke("PlaySwitchAnim", 1.8f);
    }

    public void PlaySwitchAnim()
    {
        if (SwitchAnim)
        {
            SwitchAnim.SetBool("Activo", true);
        }
        if (DoorSwitchAudio)
        {
            DoorSwitchAudio.Play();
        }
        
        // Hides the interaction message once the switch has been used. Message must be assigned.
        Message.ShowMessage = false;
        Invoke("PlayDoorAnim", 4);
    }

    public void PlayDoorAnim()
    {
        if (DoorAnimator)
        {
            DoorAnimator.SetBool("Abrir", true);
        }

        // Two seconds after the door bool is set, RestoreValues clears it.
        Invoke("RestoreValues", 2);    
    }

    /// <summary>
    /// Clears the Abrir and Activo bools, then turns on the fire's particles, including child
    /// systems, and its light, if present.
    /// </summary>
    public void RestoreValues()
    {
        if (DoorAnimator)
        {
            DoorAnimator.SetBool("Abrir", false);
        }

        if (SwitchAnim)
        {
            SwitchAnim.SetBool("Activo", false);
        }

        if (!LeaveTotemInSwitch)
        	RestoreTotemFollow();

        if (Fire)
        {
            ParticleSystem ps = Fire.GetComponentInChildren<ParticleSystem>();
            if (ps)
            {
                ps.Play(true);
            }

            Light light = Fire.GetComponentInChildren<Light>();
            if (light)
            {
                light.enabled = true;
            }
        }
    }
    
    /// <summary>
    /// Safe to call on its own, for example after LeaveTotemInSwitch kept the totem in place.
    /// </summary>
    public void RestoreTotemFollow()
    {
        if (TotemFollowControl)
        {
            // The saved target and smooth time are put back only if the controller still points at
            // CustomTarget.
            if (TotemFollowControl.target == CustomTarget)
            {
                TotemFollowControl.target = prevTarget;
                TotemFollowControl.SmoothTime = prevSmoothTime;
            }

            // The totem's animator is turned back on only while the controller is enabled.
            if (TotemFollowControl.enabled && animTotem)
            {
                animTotem.enabled = true;
            }
        }
    }

    /// <summary>
    /// Turns off the camera that OpenDoor switched on, when RenderCamera is set.
    /// </summary>
    public void StopRenderCamera()
    {
        if (RenderCamera && DoorCamera)
        {
            DoorCamera.SetActive(false);
        }
    }
}
