/*
 * Singleton base holding the UI root transform and a pause flag.
 */
using UnityEngine;

public abstract class IGUIManager : Singleton<IGUIManager> 
{
    [HideInInspector]
    public bool IsPaused;

    public Transform UIRootTransform;
}
