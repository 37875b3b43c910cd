/*
 * Runs every group's EventDelegate list, in list order, when a trigger is entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericEventLoader : MonoBehaviour
{
    public List<EventsGroup> Events;

    void OnTriggerEnter()
    {
        for (int i = 0; i < Events.Count; i++)
        {
            EventDelegate.Execute(Events[i].EventsList);
        }
    }
}
