/*
 * Coroutine wait measured in scaled gameplay time rather than real time.
 */
using UnityEngine;

public class WaitForGameplaySeconds : CustomYieldInstruction
{
	private float progress;

	private float waitTime;

	public WaitForGameplaySeconds( float time ) : base()
	{
		this.waitTime = time;
	}

	public override bool keepWaiting
	{
		get
		{
			// Each read of keepWaiting adds this frame's delta times
			// TimeManager.CompoundTimeScale, so a scale of 0 pauses the wait.
			this.progress += TimeManager.CompoundTimeScale() * Time.deltaTime;
			return this.progress < this.waitTime;
		}
	}    
}
