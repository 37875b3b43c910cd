/*
 * A player character that keeps a score floored at zero.
 */
using UnityEngine;

public class PlayerCharacter : ICharacter
{
	public float Score = 0;
    public float PositionId;

	public void ReduceScore(float score)
	{
		Score -= score;
		// Clamped at zero: a score of 5 reduced by 8 gives 0, not -3.
		if (Score <= 0f) { Score = 0f; }
	}

	public void IncreaseScore(float score)
	{
		Score += score;
	}
} // PlayerCharacter
