using UnityEngine;

/// <summary>
/// Passes when the character has a sentry post. Without a character or a post it returns false
/// whatever InvertResult says.
/// </summary>
public class SentryPostPresent : ICondition
{
	public ICharacter Character;

	public override bool CheckCondition ()
	{
		if (Character && Character.SentryPost)
		{
			return !InvertResult;
		}
		else
		{
			return false;
		}
	}
}
