/*
 * A condition that reads the Animator parameter named VariableName and compares it with the value
 * stored in Parameter, picking the getter and the comparison from the parameter's type. The result
 * is flipped when InvertResult is set. Without an Animator it returns false, even when inverted.
 */
using UnityEngine;

public class MecanimParameterCheck : ICondition
{
	public Animator Animator;
	//This parameter works only for Mecanim
	//this must be set to meet the condition
	public string VariableName;
	
	[MecanimParameter]
	public MecanimParameter Parameter;
	public CompareMethod Method = CompareMethod.Greater;
	
	private int animatorVarId;
	
	public override bool CheckCondition ()
	{
		if(!Animator)
			return false;
		
		
		bool tReturnValue = false;
		
		switch (this.Parameter.ParameterType)
		{
		case ParameterType.Bool:
			// Bool parameters only test for equality; Method is ignored for them.
			tReturnValue = Parameter.BoolValue == Animator.GetBool(VariableName);
			break;
		case ParameterType.Float:
			if (Method == CompareMethod.Equal)
			{
				tReturnValue = Parameter.FloatValue == Animator.GetFloat(VariableName);
			}
			else if (Method == CompareMethod.Greater)
			{
				// The stored value is on the left, so Greater means the animator's value is below
				// it: a stored 2.0 against an animator value of 1.5 passes.
				tReturnValue = Parameter.FloatValue > Animator.GetFloat(VariableName);
			}
			else if (Method == CompareMethod.Less)
			{
				tReturnValue = Parameter.FloatValue < Animator.GetFloat(VariableName);
			}
			break;
		case ParameterType.Integer:
			if (Method == CompareMethod.Equal)
			{
				tReturnValue = Parameter.IntegerValue == Animator.GetInteger(VariableName);
			}
			else if (Method == CompareMethod.Greater)
			{
				tReturnValue = Parameter.IntegerValue > Animator.GetInteger(VariableName);
			}
			else if (Method == CompareMethod.Less)
			{
				tReturnValue = Parameter.IntegerValue < Animator.GetInteger(VariableName);
			}
			break;
		default:
			break;
		}
		
		return InvertResult ? !tReturnValue : tReturnValue;
	}
}
