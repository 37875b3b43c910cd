/*
 * Each Start/Finish method pair begins or ends one of four attacks on the assigned CharacterAI.
 * Inspector fields map each move to an attack index, 0 to 3 by default. OrientCharacterToTarget
 * rotates this object toward the character's target and does nothing when there is no target.
 */
using UnityEngine;

public class CactusLogic : MonoBehaviour
{
    private Transform thisTransform;
    private float currentTime;
    public CharacterAI Character;

    [Header("Atack Index")]
    public int GanchoCortoIndex = 0;
    public int GiroManosAbiertasIndex = 1;
    public int GolpeLanzaEspinasIndex = 2;
    public int GiroManosCerradasIndex = 3;

    [Header("Data")]
    public float RotationTime = 1.5f;

    void Start()
    {
        thisTransform = transform;
    }

    public void StartAttackGanchoCorto()
    {
        Character.StartAttack(GanchoCortoIndex);
    }

    public void FinishAttackGanchoCorto()
    {
        Character.FinishAttack(GanchoCortoIndex);
    }

    public void StartAttackGiroManosAbiertas()
    {
        Character.StartAttack(GiroManosAbiertasIndex);
    }

    public void FinishAttackGiroManosAbiertas()
    {
        Character.FinishAttack(GiroManosAbiertasIndex);
    }

    public void StartAttackGolpeLanzaEspinas()
    {
        Character.StartAttack(GolpeLanzaEspinasIndex);
    }

    public void FinishAttackGolpeLanzaEspinas()
    {
        Character.FinishAttack(GolpeLanzaEspinasIndex);
    }

    public void StartAttackGiroManosCerradas()
    {
        Character.StartAttack(GiroManosCerradasIndex);
    }

    public void FinishAttackGiroManosCerradas()
    {
        Character.FinishAttack(GiroManosCerradasIndex);
    }

    public void OrientCharacterToTarget()
    {
        if (Character.Target == null)
        {
            return;
        }
        // currentTime is passed by reference so the helper can update it, and its value persists
        // between calls. thisTransform is cached in Start, so this must not run before Start.
        OrientToTarget.ApplyRotationToTarget(ref currentTime, RotationTime, Character.Target, thisTransform);
    }
}
