/*
 * Base for named boolean checks that subclasses evaluate in CheckCondition. It has flags for
 * inverting and exclusivity, and can optionally receive a transform through UpdateTransform, which
 * does nothing by default.
 */
using UnityEngine;

public abstract class ICondition : MonoBehaviour 
{
    public string Name;
    public bool ReturnValue;
    public bool InvertResult;
    public bool IsExclusive;

    [Tooltip("If used in a CharacterLogic the transform holding the Logic will be passed to the condition." +
             " In a Trigger the collider's transform that entered the trigger is passed instead.")]
    public bool RequiresTransform;

    public abstract bool CheckCondition();

    public virtual void UpdateTransform(Transform externalTransform) 
    { }
}
