/*
 * A timer condition driven by its own Update. CurrentTime climbs to WaitTime; then, if
 * EnableWaitToRestart is set, CurrentRestartTime climbs to WaitToRestart and RestartTimer sets
 * both back to zero. CheckCondition passes from the end of the wait until that restart, so the
 * defaults give about 3 seconds false and then 5 seconds true, over and over.
 */
using System;
using UnityEngine;

public class TimeCondition : ICondition
{
	public float WaitTime = 3f;
	[Header("Timer Options")]
	public bool TimerEnabled = true;

	public bool UseRandomTime = false;

	[Range(0f, 100f)]
	public float TimeRangeMin = 1f;
	[Range(1f, 100f)]
	public float TimeRangeMax = 1f;

	[Header("Debug Only")]
	public float CurrentTime;

	public bool EnableWaitToRestart = true;
	public float WaitToRestart = 5f;
	public float CurrentRestartTime = 0f;

	/// <summary>
	/// Return a value when this condition has been met
	/// </summary>
	/// <returns><c>true</c> if this instance condition is met; otherwise, <c>false</c>.</returns>
	public override bool CheckCondition ()
	{
		if (CurrentTime > WaitTime || CurrentRestartTime > 0f)
		{
			return !InvertResult;
		}

		return InvertResult;
	}

	/// <summary>
	/// Can also be called from outside to restart the cycle early. With UseRandomTime set, it draws
	/// a new WaitTime between TimeRangeMin and TimeRangeMax.
	/// </summary>
	public virtual void RestartTimer()
	{
		CurrentTime = 0;
		CurrentRestartTime = 0f;

		if (UseRandomTime)
		{
			WaitTime = UnityEngine.Random.Range(TimeRangeMin, TimeRangeMax);
		}
	}

	private void Start()
	{
		if (UseRandomTime)
		{
			WaitTime = UnityEngine.Random.Range(TimeRangeMin, TimeRangeMax);
		}
	}
	
	private void Update()
	{
		if (TimerEnabled)
		{
			if (CurrentTime < WaitTime)
			{
				CurrentTime = CurrentTime + Time.deltaTime;
			}
			else if (EnableWaitToRestart)
			{
				CurrentRestartTime += Time.deltaTime;

				if(CurrentRestartTime >= WaitToRestart)
				{
					RestartTimer();
				}
			}
		}
	}
}
