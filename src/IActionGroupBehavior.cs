/*
 * Serializable limit settings for an action group: flags for a fixed or a random limit,
 * ActionLimit, random bounds kept to 1 to 100 in the inspector, and a property that wraps the
 * ActionGroup reference.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IActionGroupBehavior
{
    public bool UseActionLimit = false;
    public bool UseRandomLimit = false;
    public int ActionLimit = 1;
    [Range(1, 100)]
    public int LimitRangeMin = 1;
    [Range(1, 100)]
    public int LimitRangeMax = 1;

    private ActionGroup actionGroup;
    public ActionGroup ActionGroup
    {
        get { return actionGroup; }
        set { actionGroup = value; }
    }
}
