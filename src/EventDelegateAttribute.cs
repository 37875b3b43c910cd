/*
 * A PropertyAttribute with no data that marks serialized fields just by being there.
 */
using UnityEngine;


public class EventDelegateAttribute : PropertyAttribute
{
	public EventDelegateAttribute() : base()
	{
	}
}
