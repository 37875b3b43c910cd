/*
 * Singleton contract for computing the damage one character deals to another and for applying a
 * DamageInfo to a character.
 */
using UnityEngine;

public abstract class ICombatSystem : Singleton<ICombatSystem> 
{ 
    public abstract DamageInfo CalculateDamage(ICharacter caster, ICharacter receiver);
    public abstract void ApplyDamage(ICharacter character, DamageInfo damage);
}
