/*
 * Runs the timed switch sequence for the final door. OpenDoor redirects the totem's follow
 * controller to CustomTarget with its own SmoothTime and freezes the totem animator. Invoke then
 * chains PlaySwitchAnim, PlayDoorAnim and RestoreValues. The last step clears the animator bools,
 * lights the fire and, unless LeaveTotemInSwitch is set, restores the follow target. The previous
 * target and smooth time are kept in private fields until RestoreTotemFollow uses them.
 */
using UnityEngine;

public class FinalDoorSwitchLogic : MonoBehaviour 
{
    private Animator animTotem;
    private Transform prevTarget;
    /// <summary>
    /// Holds the SmoothTime that OpenDoor replaces. It stays 8 if OpenDoor never stored one.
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
        // The sequence needs an enabled follow controller. Without one, OpenDoor returns before
        // changing the door, the camera or any timer.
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

            // The child animator is turned off and its local position zeroed, and
            // RestoreTotemFollow turns it back on.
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

        // Flags the door's DoorLogic as open, when the door has that component.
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

        // Timings from OpenDoor: PlaySwitchAnim after 1.8 s, PlayDoorAnim at 5.8 s and
        // RestoreValues at 7.8 s. A TimeToRender of 5 ends the camera view before the door
        // animation starts.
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
        
        // Turns off the interaction message after use. Message must be assigned.
        Message.ShowMessage = false;
        Invoke("PlayDoorAnim", 4);
    }

    public void PlayDoorAnim()
    {
        if (DoorAnimator)
        {
            DoorAnimator.SetBool("Abrir", true);
        }

        // RestoreValues runs two seconds after the door's Abrir bool is set.
        Invoke("RestoreValues", 2);    
    }

    /// <summary>
    /// Resets both animator bools, then plays the fire's particle systems, including children, and
    /// turns on its light, if present.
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
    /// Can also be called on its own, for example when LeaveTotemInSwitch left the totem at the
    /// switch.
    /// </summary>
    public void RestoreTotemFollow()
    {
        if (TotemFollowControl)
        {
            // The controller gets its earlier target and smooth time back only while it still
            // points at CustomTarget.
            if (TotemFollowControl.target == CustomTarget)
            {
                TotemFollowControl.target = prevTarget;
                TotemFollowControl.SmoothTime = prevSmoothTime;
            }

            // The totem's animator is turned back on only when the controller is enabled.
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
