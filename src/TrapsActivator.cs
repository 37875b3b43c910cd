/*
 * Drives a trap's animator, taken from the Arbol object, as the player enters and leaves this
 * collider. It also holds the damage range, sounds, effect and Attacking flag that MeleeDamage and
 * RangeDamage read. An Alert collider raises an alert flag and its sound; an Attack collider sets
 * the activate flag.
 */
using UnityEngine;

public class TrapsActivator : MonoBehaviour
{
    private Animator anim;
    public GameObject Arbol;
    public colliderType Type;
    public int MinDamage;
    public int MaxDamage;
    public AudioSource AudioHit;
    public AudioSource AudioAtack;
    public GameObject Effect;
    public bool Attacking;

    void Start()
    {
        anim = Arbol.GetComponent<Animator>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (!anim)
        {
            return;
        }

        if (Type == colliderType.Alert && other.tag == "Player")
        {
            anim.SetBool("Alert", true);
            if (AudioHit)
            {
                AudioHit.Play();
            }
        }
        // The attack sound plays and the hit sound stops for any entering collider, but only the
        // player sets activate.
        if (Type == colliderType.Attack)
        {
            if (other.tag == "Player")
            {
                anim.SetBool("activate", true);
            }
            if (AudioAtack)
            {
                AudioAtack.Play();
            }
            if (AudioHit)
            {
                AudioHit.Stop();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (!anim)
        {
            return;
        }

        if (Type == colliderType.Alert && other.tag == "Player")
        {
            anim.SetBool("Alert", false);
            if (AudioHit)
            {
                AudioHit.Stop();
            }
        }
        if (Type == colliderType.Attack)
        {
            if (other.tag == "Player")
            {
                anim.SetBool("activate", false);
            }
            if (AudioAtack)
            {
                AudioAtack.Stop();
            }
            // Leaving an Attack collider starts the hit sound again, the reverse of entering.
            if(AudioHit)
            {
                AudioHit.Play();
            }
        }
    }
}
