/*
 * Passes when the NavMeshAgent has a path, or when it doesn't if inverted; with no agent it always
 * returns false.
 */
using UnityEngine;

public class NavAgentHasPath : ICondition
{
	public NavMeshAgent NavAgent;

	public override bool CheckCondition ()
	{
		if (!NavAgent)
			return false;
		
		if (InvertResult)
			return !NavAgent.hasPath;
		else
			return NavAgent.hasPath;
	}
}
