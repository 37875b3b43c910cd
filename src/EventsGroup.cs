/*
 * A named list of EventDelegate entries that GenericEventLoader runs together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventsGroup
{
    public String Name;
    public List<EventDelegate> EventsList;
}
