using UnityEngine;

/// <summary>
/// Passes when the character exists and has a target, and fails otherwise; InvertResult flips both
/// outcomes.
/// </summary>
public class TargetPresent : ICondition
{
	public ICharacter Character;

	public override bool CheckCondition ()
	{
		if(Character && Character.Target)
		{
			return !InvertResult;
		}

		return InvertResult;
	}
}
