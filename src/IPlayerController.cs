/*
 * Base player controller that requires an Animator. It exposes the protected anim field through
 * the read-only Anim property and caches its PlayerCharacter in Start. It also holds platform,
 * jump and input-enable state for subclasses, plus two empty virtual hooks.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IPlayerController : MonoBehaviour
{
    protected Animator anim;

    [HideInInspector]
    public Transform thisTransform;
    [HideInInspector]
    public string JumpOverride;
    [HideInInspector]
    public JumpTrigger JumpTriggerCurrent;
    [HideInInspector]
    public Transform CurrentPlatform;
    [HideInInspector]
    public PlayerCharacter playerChar;
    [HideInInspector]
    public Vector3 PlatformOffset = Vector3.zero;

    public bool EnablePlayerInput = true;

    [Header("Controller Options")]
    public float AnimSpeed = 1f;


    /// <summary>
    /// Start runs after Awake, so code that reads playerChar during another component's Awake still
    /// sees null.
    /// </summary>
    void Start()
    {
        playerChar = GetComponent<PlayerCharacter>();
    }

    public Animator Anim
    {
        get
        {
            return anim;
        }
    }

    public virtual void ResetAllCharacterActions()
    {
    }

    public virtual void GetAnimationStates()
    {
    }
}
