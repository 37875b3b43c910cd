/*
 * Computes damage as the caster's current damage minus the receiver's resistance to that damage
 * type, and applies damage by handing it to the character.
 */
using UnityEngine;

public class CombatSystemGeneral : ICombatSystem
{
    public override DamageInfo CalculateDamage(ICharacter caster, ICharacter receiver)
    {
        if (caster && receiver)
        {
            DamageInfo damage = caster.GetCurrentDamage();
            float totalResistance = receiver.GetDamageResistance(damage.DamageType);
            // For example, 20 damage against 5 resistance leaves 15.
            damage.DamageAmount -= totalResistance;
            return damage;
        }
        return null;
    }

    public override void ApplyDamage(ICharacter character, DamageInfo damage)
    {
        character.ApplyDamage(damage);
    }

    void Start()
    {
    }
}
