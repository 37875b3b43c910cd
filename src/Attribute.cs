/*
 * A serializable named integer stat that holds a current value and an original value.
 */
using System;
using UnityEngine;

[Serializable]
public class Attribute
{
	public string Name;
	public int CurrentValue;
	public int OriginalValue;
}
