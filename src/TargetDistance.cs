/*
 * A condition comparing the straight-line distance from the character to its target with Distance.
 * If the character or the target is missing, it returns false whatever InvertResult says.
 */
using UnityEngine;

public class TargetDistance : ICondition
{
	public ICharacter Character;
	public float Distance;
	/// <summary>
	/// Type of comparisson you can use Equal, Greater, Less
	/// </summary>
	public CompareMethod Method = CompareMethod.Greater;
	/// <summary>
	/// Return a value when this condition has been met
	/// </summary>
	/// <returns><c>true</c> if this instance condition is met; otherwise, <c>false</c>.</returns>
	public override bool CheckCondition ()
	{
		bool oReturnValue = false;
		
		if (Character && Character.Target)
		{
			//Check the distance target and the distance referencie given a compare method
			float distanceCalc = (Character.Target.position - Character.transform.position).magnitude;

			if (Method == CompareMethod.Equal)
			{
				oReturnValue = (Distance == distanceCalc);
			}
			else if (Method == CompareMethod.Greater)
			{
				// Greater passes when the target is farther away than Distance: with Distance 5
				// and a target 8 units away it is true. Less is the reverse.
				oReturnValue = (Distance < distanceCalc);
			}
			else if (Method == CompareMethod.Less)
			{
				oReturnValue = (Distance > distanceCalc);
			}
			
			return InvertResult ? !oReturnValue : oReturnValue;
		}
		
		return false;
	}
}
