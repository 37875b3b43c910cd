/*
 * Drives walking, slide, jump and landing audio from Animator parameters, polled every frame in
 * Update. Slide and SlideHill start their sources when not already playing. Walking needs
 * Grounded, Speed above 0.27 and no jump or ground-slide sound playing. toLanding records being
 * airborne and turns into a landing flag on the first grounded frame, which replays the jump
 * source.
 */
using UnityEngine;

public class PlayerSoundEffect : MonoBehaviour {

    public Animator PlayerAnimator;

    [Header("Audios")]
    public AudioSource CaminarTierra;
    public AudioSource DeslizarTierra;
    public AudioSource Salto;
    public AudioSource Deslizando;
    private AudioSource LocomotionAudio;
    private bool landing;
    private bool toLanding;

    void Update()
    {
        this.LocomotionAudio = this.CaminarTierra;

		if (this.PlayerAnimator.GetBool("Slide"))
		{
			if (!this.DeslizarTierra.isPlaying)
			{
				this.DeslizarTierra.Play();
			}
		}

        if(!this.PlayerAnimator.GetBool("Grounded"))
        {
            toLanding = true;
        }

        // Example: frames with Grounded false set toLanding; the first frame with Grounded true
        // clears it and sets landing, so the landing sound fires once per touchdown.
        if (toLanding && PlayerAnimator.GetBool("Grounded"))
        {
            toLanding = false;
            this.landing = true;
        }

		if (PlayerAnimator.GetBool("SlideHill"))
		{
			if (!this.Deslizando.isPlaying)
			{
				this.Deslizando.Play();
			}
		}

        if (PlayerAnimator.GetBool("Grounded") && !this.Salto.isPlaying && !this.DeslizarTierra.isPlaying && PlayerAnimator.GetFloat("Speed") > 0.27)
        {
            if (!this.LocomotionAudio.isPlaying)
            {
                this.LocomotionAudio.Play();
            }

            // Pitch tracks speed: Speed 0.4 gives pitch 0.6, and Speed 1 gives 1.5.
            this.LocomotionAudio.pitch = PlayerAnimator.GetFloat("Speed") * 1.5f;
        }
        else
        {
            if(this.LocomotionAudio.isPlaying)
            {
                this.LocomotionAudio.Stop();
            }
        }

        if (PlayerAnimator.GetBool("ForwardJump"))
        {
            if (!this.Salto.isPlaying)
            {
                Salto.Play();
            }
        }
        else
        {
            if (!this.Salto.isPlaying)
            {
                this.Salto.Stop();
            }
        }

        if (this.landing)
        {
            this.landing = false;
            this.Salto.Play();
        }
        else
        {
            if(!this.Salto.isPlaying)
            {
                this.Salto.Stop();
            }
        }
    }
}
