/*
 * Base class for game characters, built on IDifficulty, holding hit points, a status, attributes,
 * items, lists of friends, neutrals and enemies by name, attacks, and navigation targets. Healing
 * and damage keep CurrentHitPoints within 0 to MaxHitPoints. Damage that brings a character to
 * zero sets its status to Dead. When the object is destroyed, OnCharacterDestroy subscribers
 * receive its transform.
 */
using UnityEngine;
using System;

public abstract class ICharacter : IDifficulty {

    public CharacterStatus CurrentState;
    public float CurrentHitPoints;
    public float MaxHitPoints;

    public Attribute[] AttrituteList;
    public Item[] ItemList;

    public string[] Friends;
    public string[] Neutrals;
    public string[] Enemies;
    public string[] MakeEnemyIfAttacked;
    public AttackInfo[] Attacks;

    public Transform Target;

    public Transform SentryPost;
    public Transform Destination;

    public event CharacterEvent OnCharacterDestroy;

    public void PlaySound(AudioSource audio) {
        audio.Play();
    }

    /// <summary>
    /// Searches AttrituteList by exact name. When names repeat, the first match wins. Null means no
    /// match, and RestoreAttribute checks for that before resetting CurrentValue to OriginalValue.
    /// </summary>
    public Attribute GetAttribute(string attributeName) {
        foreach (Attribute attribute in AttrituteList)
            if (attribute.Name == attributeName)
                return attribute;

        return null;
    }

    public bool IsAttributePresent(string attributeName) {
        foreach (Attribute attribute in AttrituteList)
            if (attribute.Name == attributeName)
                return true;

        return false;
    }

    public void RestoreAttribute(string attributeName) {
        Attribute attribute = GetAttribute(attributeName);

        if (attribute != null)
            attribute.CurrentValue = attribute.OriginalValue;
    }

    /// <summary>
    /// By default every attack deals a flat 20 melee damage with this character as the source, and
    /// resistance is a flat 5 for every type, unless a subclass overrides these.
    /// </summary>
    public virtual DamageInfo GetCurrentDamage() {
        float damage = 20f;
        return new DamageInfo(damage, DamageType.Melee, this);
    }

    public virtual float GetDamageResistance(DamageType damageType) {
        return 5;
    }

    /// <summary>
    /// Dead characters are not healed. The result is clamped to the range 1 to MaxHitPoints. With a
    /// maximum of 100, healing 30 from 90 gives 100, and a negative amount such as -10 applied at 5
    /// HP stops at 1 instead of killing.
    /// </summary>
    public virtual void HealCharacter(float HPAmount) {
        if (CurrentState != CharacterStatus.Dead)
            CurrentHitPoints = Mathf.Clamp(CurrentHitPoints + HPAmount, 1, MaxHitPoints);
    }

    /// <summary>
    /// Wraps a plain amount as melee damage and passes it to the DamageInfo overload, so a subclass
    /// that overrides that overload also covers this path.
    /// </summary>
    public virtual void ApplyDamage(float damage) {
        ApplyDamage(new DamageInfo(damage, DamageType.Melee));
    }

    /// <summary>
    /// Invulnerable characters ignore damage entirely. Otherwise, at 15 HP, taking 20 damage clamps
    /// to 0 and the status becomes Dead.
    /// </summary>
    public virtual void ApplyDamage(DamageInfo damageInfo) {
        if (CurrentState == CharacterStatus.Invulnerable) {
            return;
        }
        CurrentHitPoints = Mathf.Clamp(CurrentHitPoints - damageInfo.DamageAmount, 0, MaxHitPoints);

        if (CurrentHitPoints == 0)
            CurrentState = CharacterStatus.Dead;
    }

    public bool AddItem(Item item) {
        bool itemAdded = false;
        return itemAdded;
    }

    public bool RemoveItem(Item item, int amount) {
        bool itemRemoved = false;
        return itemRemoved;
    }

    public bool RemoveItem(Item item) {
        return RemoveItem(item, 1);
    }

    /// <summary>
    /// Unity calls this when the object is destroyed. The null check skips raising the event when
    /// nobody has subscribed.
    /// </summary>
    void OnDestroy()
    {
        if (OnCharacterDestroy != null)
        {
            OnCharacterDestroy(transform);
        }
    }
}
