/*
 * Plays the door sound once the door Animator's base layer is in the Abrir state and its
 * normalized time reaches AudioStartAt. The sound is replayed only if it is not already playing.
 * The switch scripts set IsOpen.
 */
using UnityEngine;

public class DoorLogic : MonoBehaviour 
{
    [HideInInspector]
    public bool IsOpen;

    [Header("Audio")]
    public AudioSource DoorAudio;
    [Range(0,1)]
    public float AudioStartAt;
    public Animator DoorAnimator;

    void Update()
    {
        if (DoorAudio && DoorAnimator)
        {
            if (DoorAnimator.GetCurrentAnimatorStateInfo(0).IsName("Abrir"))
            {
                // normalizedTime is a fraction of the clip, so an AudioStartAt of 0.5 starts the
                // sound halfway through the opening.
                if (DoorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= AudioStartAt)
                {
                    if (!DoorAudio.isPlaying)
                        DoorAudio.Play();
                }
            }
        }
    }
}
