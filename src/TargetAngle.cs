/*
 * A condition that takes the rotation difference between Target and CurrentTransform with
 * Quaternion.Angle, which runs from 0 to 180 degrees, and tests it against ValueRange entries in
 * order. An inside or outside entry returns true on a match and otherwise moves on to the next
 * entry. An ExactValue entry returns its own result at once, so entries after it are never
 * reached. If nothing matches the result is InvertResult's value; a missing transform gives false
 * even when inverted.
 */
using UnityEngine;


[System.Serializable]
public class ValueRange
{
	public ValueRangeCompareMethod CompareMethod;
	public string Name = "Value Range";
	public float MinValue = -45;
	public float MaxValue = 45;
	public float MinLimit = -90;
	public float MaxLimit = 90;
	public float ExactValue = 45;
	[HideInInspector]
	public bool ShowGroup = true;
}

public class TargetAngle : ICondition
{
	public Transform Target;
	public Transform CurrentTransform;
	[Tooltip("The condition will return true if at least one of the angle ranges is valid.")]
	[MinMaxCustomSlider]
	public ValueRange[] AngleRanges;

	void Start()
	{
		RequiresTransform = true;
	}

	public override bool CheckCondition()
	{
		if (Target && CurrentTransform)
		{
			float angle = Quaternion.Angle(Target.rotation, CurrentTransform.rotation);

			foreach (ValueRange current in AngleRanges)
			{
				Debug.Log("Comparing method: " + current. CompareMethod + 
				          " minVal: " + current.MinValue + 
				          " maxVal: " + current.MaxValue + 
				          " angle: " + angle);
				if (current.CompareMethod == ValueRangeCompareMethod.ValueInsideRange)
				{
					// The angle is never negative, so the default range of -45 to 45 acts as 0 to
					// 45, and a 30-degree difference passes.
					if (current.MinValue <= angle && angle <= current.MaxValue)
					{
						return !InvertResult;
					}
				}
				else if (current.CompareMethod == ValueRangeCompareMethod.ValueOutsideRange)
				{
					if (angle < current.MinValue || current.MaxValue < angle)
					{
						return !InvertResult;
					}
				}
				else // ExactValue
				{
					bool result = Mathf.Approximately(angle, current.ExactValue);

					return InvertResult ? !result : result;
				}

			}
			// No entry matched.
			return InvertResult;
		}
		else
		{
			Debug.Log("There is no target or other transform to make a comparisson.");
		}


		return false;
	}

	public override void UpdateTransform(Transform externalTransform)
	{
		if (externalTransform)
		{
			CurrentTransform = externalTransform;
		}
		else
		{
			CurrentTransform = null;
		}
	}
}
