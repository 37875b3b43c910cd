/*
 * A pickup that heals a player who walks into it, adds the same amount to the score, hides itself
 * and spawns an effect on the player; EnterFlag blocks a second pickup for two seconds.
 */
using UnityEngine;
using System.Collections;

public class HPRegeneration : MonoBehaviour
{
    public int AmountHPToRegenerate;
    public AudioSource Audio;
    public GameObject Effect;
    public float DestroyTime = 1;

    private GameObject instance;
    private bool EnterFlag = true;

    private void OnTriggerEnter(Collider other)
    {
        if (EnterFlag && other.tag == "Player")
        {
            if (Audio)
            {
                Audio.Play();
            }
            PlayerCharacter character = other.GetComponent<PlayerCharacter>();
            // A dead player gets no healing and the pickup stays active, though the sound above
            // has already played.
            if (character.CurrentState == CharacterStatus.Dead)
            {
                return;
            }
            character.HealCharacter(AmountHPToRegenerate);
            character.IncreaseScore(AmountHPToRegenerate);
            this.gameObject.SetActive(false);

            instance = (GameObject)Instantiate(Effect, character.transform.position, transform.rotation);
            // The effect follows the player only if the player has a child named Effects;
            // otherwise it stays where it spawned.
            Transform effectsTrans = character.transform.FindChild("Effects");
            if (effectsTrans)
            {
                instance.transform.parent = effectsTrans;
            }
            // With DestroyTime at zero or below the effect is not removed here.
            if (DestroyTime > 0.0f)
            {
                Destroy(instance, DestroyTime);
            }
            EnterFlag = false;
            if (!IsInvoking("ReactivateEnterFlag"))
            {
                Invoke("ReactivateEnterFlag", 2.0f);
            }           
        }
    }

    IEnumerator restartCocos()
    {
        yield return new WaitForSeconds(5);
        this.gameObject.SetActive(true);
    }

    private void ReactivateEnterFlag()
    {
        EnterFlag = true;
    }
}
