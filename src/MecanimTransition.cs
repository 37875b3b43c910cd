/*
 * Names one Animator parameter and the values that CharacterAction writes to it on Execute and,
 * when ApplyExitVars is set, on Finish.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MecanimTransition
{
	public string Name;
	public string VariableName;
	[MecanimParameter]
	public MecanimParameter EnterParameter;
	[MecanimParameter]
	public MecanimParameter ExitParameter;
	[LeftSideBool]
	public bool ApplyExitVars = true;

} // MecanimTransition
