/*
 * Raises Physics.solverIterationCount to its base value times SolverMultiplier on one frame out of
 * every FramesSpan + 1, and uses the base value on the other frames.
 */
using UnityEngine;

public class PhysicsOptimizer : MonoBehaviour 
{
	#region FIELDS

    public int SolverMultiplier = 2;
	public int FramesSpan = 2;

	private int solverIterCount = 6;
    private int frameCount = 0;

	#endregion FIELDS

    #region DEFAULT METHODS

    /// <summary>
    /// Sets our member variable soverIter count to the current physics solver iteration count
    /// Use this for initialization
    /// </summary>
    void Start () 
	{
		solverIterCount = Physics.solverIterationCount;
	}
	
	/// <summary>
	/// Activates the physics stabilizer
	/// </summary>
	void Update () 
	{
		// With FramesSpan 2 the counter goes 0, 1, 2: two frames use the base count, the third
		// uses the multiplied count, and the counter resets to 0.
		if (frameCount >= FramesSpan)
		{
			frameCount = 0;
			Physics.solverIterationCount = solverIterCount * SolverMultiplier;
		}
		else
		{
			Physics.solverIterationCount = solverIterCount;
			frameCount += 1;
		}
	}

    #endregion DEFAULT METHODS
}
