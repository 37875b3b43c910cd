/*
 * DamageInfo carries the amount, the type and an optional casting character of a hit to OnDamage
 * handlers.
 */
using System;
using UnityEngine;

/// <summary>
/// Object passed to OnDamage events
/// </summary>
[System.Serializable]
public class DamageInfo
{
    public ICharacter Caster;        // Character that casted the damage
    public float DamageAmount;       // Amount of damage taken
    public DamageType DamageType;    // Type of damage taken

    /// <summary>
    /// Leaves Caster null, for damage that has no casting character.
    /// </summary>
    public DamageInfo(float damageAmount, DamageType type)
    {
        this.DamageType = type;
        this.DamageAmount = damageAmount;
        this.Caster = null;
    }

    public DamageInfo(float damageAmount, DamageType type, ICharacter caster)
    {
        this.DamageType = type;
        this.DamageAmount = damageAmount;
        this.Caster = caster;
    }
}
