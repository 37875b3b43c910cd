/*
 * A component that pairs a name with a serialized DamageInfo.
 */
using UnityEngine;

public class CharacterDamage : MonoBehaviour
{
    public string Name;
    public DamageInfo DamageInfo;
} // CharacterDamage
