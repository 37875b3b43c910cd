using UnityEngine;

/// <summary>
/// Passes when the character is missing or has no target; InvertResult isn't read.
/// </summary>
public class TargetAbsent : ICondition
{
	public ICharacter Character;

	public override bool CheckCondition ()
	{
		if(Character && Character.Target)
		{
			return false;
		}

		return true;
	}
}
