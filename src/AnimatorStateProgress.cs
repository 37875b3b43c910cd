/*
 * A condition that passes when a named Animator state reaches a chosen point in its normalized
 * time. Start hashes "LayerName.StateName" once. CheckCondition compares that hash with the
 * layer's current state, or with the next state during a transition, then passes the matching
 * state's info to TimeCompare. A state that doesn't match, or a transition that isn't allowed,
 * ends the check with InvertResult's value: false normally, true when inverted.
 */
using UnityEngine;

public class AnimatorStateProgress : ICondition
{
	private int animStateId;
	
	public string LayerName = "Base Layer";
	public string StateName;
	public int LayerIndex = 0;
	public Animator Animator;
	/// <summary>
	/// Allows the transition between states, if true the condition will be met when the animator transitions between states and
	/// the target state encounters the conditions req. 
	/// </summary>
	[Tooltip("Checks if the state is in Transition In or Transition Out.")]
	public bool AllowTransition = true;
	/// <summary>
	/// Check the next state time, useful when you want to know when the state will end,
	/// if Animator has a transition and CheckNextState is disable then the ReturnValue will be false.
	/// </summary>
	[Tooltip("Check the next state progress if the Animator is in transition.")]
	public bool CheckNextState = false;
	
	[Range(0.0f, 1.0f)]
	public float AnimProgress = 0.96f;
	public CompareMethod Method = CompareMethod.Greater;

	public override bool CheckCondition ()
	{
		//If animator isnt null get the state info and compare the progress with the param given
		if (Animator)
		{
			AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(LayerIndex);
			//Check if the current state info is the state we are looking for
			if(stateInfo.nameHash != animStateId)
			{
				if(CheckNextState)
				{
					//Check if the animator is in transition
					if(!AllowTransition || !Animator.IsInTransition(LayerIndex))
					{
						return InvertResult;
					}
					//Gets the next state info and compares its ID with the state previously specified in this condition
					//if the ID is different from the one supllied, must return false
					stateInfo = Animator.GetNextAnimatorStateInfo(LayerIndex);

					if (stateInfo.nameHash != animStateId)
					{
						return InvertResult;
					}
					//Compares the normalized time with the animation progress to determine if is player
					//correctly upon the given conditions else, returns the invert result.
					return TimeCompare(stateInfo);
				}
				//If we dont want to check the next state we must return the invert result specified in the condition.
				return InvertResult;
			}
			//Check if we must retreive the value when in transition between states (if stop is enable - the condition is not met)
			if (!AllowTransition && Animator.IsInTransition(LayerIndex))
			{
				return InvertResult;
			}
			//Compares the normalized time with the animation progress to determine if is player
			//correctly upon the given conditions else, returns the invert result.
			return TimeCompare(stateInfo);
		}

		return InvertResult;
	}

	void Start()
	{
		if(Animator)
		{
			if (LayerName == string.Empty)
			{
				LayerName = Animator.GetLayerName(LayerIndex);
				Debug.Log("Warning LayerName is empty, obtaining from Animator by LayerIndex, new LayerName: " + LayerName);
			}

			// For example, the defaults with StateName "Attack" hash "Base Layer.Attack", the same
			// full-path form that nameHash is compared against.
			animStateId = Animator.StringToHash(this.LayerName + "." + StateName);
		}
	}

	/// <summary>
	/// normalizedTime counts whole loops, so 1.3 means 30% into the second pass. With the default
	/// Greater and 0.96, the test holds from the last 4% of the first pass onward. An unmatched
	/// method or a failed test yields InvertResult's value.
	/// </summary>
	public bool TimeCompare(AnimatorStateInfo animInfo)
	{
		//Compares the normalized time with the animation progress to determine if is player
		//correctly upon the given conditions else, returns the invert result.
		if(Method == CompareMethod.Equal)
		{
			if (animInfo.normalizedTime == AnimProgress)
			{
				///if checking exact normalzed time, the ReturnValue will become true
				return !InvertResult;
			}
		}
		else if (Method == CompareMethod.Greater)
		{
			if (animInfo.normalizedTime > AnimProgress)
			{
				return !InvertResult;
			}
		}
		else if (Method == CompareMethod.Less)
		{
			if (animInfo.normalizedTime < AnimProgress)
			{
				return !InvertResult;
			}
		}

		return InvertResult;
	}
}
