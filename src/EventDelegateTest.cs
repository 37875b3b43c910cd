/*
 * On Start, runs three groups of NGUI EventDelegate callbacks in order: EventList, then a list
 * copy of EventArray, then NGUIEventList. The public methods only log to the console, giving
 * inspector-set delegates targets that take no argument, a string, one Transform or two
 * Transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDelegateTest : MonoBehaviour
{
    [EventDelegate]
    public EventDelegate[] EventArray;

    [EventDelegate]
    public List<EventDelegate> EventList = new List<EventDelegate>();

    public List<EventDelegate> NGUIEventList;

    public bool InvertValue;
    
    public bool ReturnTest = true;

	// Use this for initialization
	void Start ()
    {
        EventDelegate.Execute(EventList);
        List<EventDelegate> arrayEvents = new List<EventDelegate>();
        // Execute is given lists, so the array's delegates are copied in order into a list first.
        foreach (EventDelegate e in EventArray)
            arrayEvents.Add(e);
        
        EventDelegate.Execute(arrayEvents);
        EventDelegate.Execute(NGUIEventList);
	}
	
	public void EventTest()
    {
        Debug.Log("event executed at start");
    }

    public void EventStringTest(string log)
    {
        Debug.Log("String test executed: "+log);
    }

    public void EventTransformTest(Transform transf)
    {
        Debug.Log("Transform test from obj: "+ transf.name);
    }

    public void EventTwoTransformTest(Transform transf1, Transform transf2)
    {
        Debug.Log("2 Transforms recevied: '" + transf1.name + "' and '" + transf2.name + "'.");
    }
}
