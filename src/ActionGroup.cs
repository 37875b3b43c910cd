/*
 * A named set of character actions gated by GroupConditionsApply. It evaluates each condition and
 * stores the result in that condition's ReturnValue. Every condition must pass, unless an
 * exclusive one passes, which returns true at once.
 */
using System;
using UnityEngine;

using System.Collections;	//For IEnumerator
using System.Collections.Generic;

[Serializable]
public class ActionGroup
{
	public string Name;
	public CharacterAction[] Actions;
	public ICondition[] GroupConditions;
	
	public void Start()
	{
	}
	
	//This is call during ExplorationState.UpdateAI event, and checks all the conditions required to run string actions
	//EN: It's called on some events
	public virtual bool GroupConditionsApply()
	{
		bool result = true;
		
		foreach(ICondition condition in GroupConditions)
		{
			// A null entry counts as a failure. For [failing, exclusive passing] the loop still
			// returns true at the second entry, and an empty array returns true.
			if(condition)
			{
				condition.ReturnValue = condition.CheckCondition();
				if (condition.ReturnValue)
				{
					//If got a True condition with flag isExclusive, 
					//all other conditions are ignored.
					//There is no difference between a condition that is not isExclusive and a true condition
					if (condition.IsExclusive)
						return true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
		}
		
		return result;
	}
}
