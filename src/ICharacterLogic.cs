/*
 * Abstract behaviour that links a character to its Animator, two CharacterTracker references, the
 * current action and its action groups; subclasses put their decision logic in ExecuteLogic.
 */
using UnityEngine;

public abstract class ICharacterLogic : MonoBehaviour {

    [HideInInspector]
    public Transform thisTransform;
    public ICharacter Character;
    public Animator Animator;

    public CharacterTracker CloseCharacterTracker;
    public CharacterTracker RangeCharacterTracker;

    public CharacterAction CurrentAction;
    public ActionGroup[] ActionGroups;
    public abstract void ExecuteLogic();
}
