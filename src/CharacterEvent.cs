/*
 * The handler type for events a character raises about itself, such as ICharacter's
 * OnCharacterDestroy.
 */
using UnityEngine;

/// <summary>
/// Receives the transform of the character that raised the event. Handlers such as
/// CharacterTracker's can look up the ICharacter on it to unsubscribe.
/// </summary>
public delegate void CharacterEvent(Transform character);
