/*
 * A serializable record of an attack's name, its damage data and the trigger colliders it switches
 * on and off.
 */
using UnityEngine;


[System.Serializable]
public class AttackInfo
{
	public string AttackName;
	public CharacterDamage AttackDamage;
	public Collider[] AttackTriggers;
}
