/*
 * Drives a crushing-rock hazard from its trigger: anything entering sets the smash and pull
 * animator flags, and leaving clears only the smash flag. Update polls the animation to start the
 * sound during Smash and stop it during Pull Up.
 */
using UnityEngine;

public class SmashRockLogic : MonoBehaviour
{
    public Animator Anim;

    public bool ApplySmashEffect;
    public GameObject EffectPrefab;
    public float DestroyTime = 6.0f;

    [Header("Audio")]
    public AudioSource Audio;
    [Range(0.0f, 1.0f)] 
    public float StartSoundEffect = 0.1f;
    [Range(0.0f, 1.0f)]
    public float StopSoundEffect = 0.8f;
    private AnimatorStateInfo CurrentState;

	void OnTriggerEnter()
    {
        StartSmash();
    }

    void OnTriggerExit()
    {
        StopSmash();
    }

    void Update()
    {
        // normalizedTime on layer 0 is the fraction through the clip and grows past 1 on loops.
        // With StartSoundEffect at 0.1, the sound starts a tenth into Smash and is restarted on
        // any frame it stopped while still in Smash.
        CurrentState = Anim.GetCurrentAnimatorStateInfo(0);

        if (CurrentState.IsName("Smash") && (CurrentState.normalizedTime >= StartSoundEffect) && !Audio.isPlaying)
        {
            Audio.Play();
        }
        if (CurrentState.IsName("Pull Up") && (CurrentState.normalizedTime >= StopSoundEffect))
        {
            Audio.Stop();
        }
    }


    public void StartSmash()
    {
        if (Anim)
        {
            Anim.SetBool("Smash", true);
            // Pull is never cleared in this class, so once set it stays true.
            Anim.SetBool("Pull", true);
        }
    }

    public void StopSmash()
    {
        if (Anim)
        {
            Anim.SetBool("Smash", false);
        }
    }

    public void CreateSmashDebrisEffect()
    {
        if (ApplySmashEffect)
        {
            Transform rockTransform = this.transform;
            GameObject debris = (GameObject)Instantiate(EffectPrefab, rockTransform.position, rockTransform.rotation);
            debris.transform.parent = Singleton<IManagerFactory>.Instance.LevelManager.Effects;
            if (DestroyTime > 0.0f)
            {
                Destroy(debris, DestroyTime);
            }
        }
    }
}
